using System;

namespace Fenbeno.OpenMI.Sdk.DevelopmentSupport
{
    /// <summary>
    /// The Aggregate interface is an interface that can be implemented by any class that 
    /// contains other properties.  Not that an aggregate object can also be the sub object of 
    /// anoter object.
    /// <para>
    ///   An Aggregate is an object that can be comprised of multiple smaller objects.
    /// </para>
    /// </summary>
    public interface IAggregate
    {
        /// <summary>
        /// Object reference to the source object:  Must implement this.
        /// </summary>
        object Source { get; }

        /// <summary>
        /// An alphabetized array of property names:  Must implement this.
        /// </summary>
        string[] Properties { get; }

        /// <summary>
        /// Getting the type of a property
        /// </summary>
        /// <param name="property">the name of the property - must be one of Properties</param>
        /// <returns>The type that is associated with the named property</returns>
        Type GetType(string property);

        /// <summary>
        /// Determine whether the property can be written to.
        /// </summary>
        /// <param name="property">the name of the property - must be one of Properties</param>
        /// <returns>Boolean:  Whether or not the specified property can be set</returns>
        bool CanWrite(string property);

        /// <summary>
        /// Determine whether the property can be read to.
        /// </summary>
        /// <param name="property">the name of the property - must be belong in Properties</param>
        /// <returns>Boolean:  Whether or not the given property can be read</returns>
        bool CanRead(string property);

        /// <summary>
        /// Get the value of the target property
        /// </summary>
        /// <param name="property">the name of the property - must belong in Properties</param>
        /// <returns>The value of the target property</returns>
        object GetValue(string property);


        /// <summary>
        /// Set the value of a given property.
        /// </summary>
        /// <param name="property">the name of the property - must be listed in Properties</param>
        /// <param name="target">the value of a given property.</param>
        void SetValue(string property, object target);

        /// <summary>
        /// Return the referenced value:  For example "f(item.ComputeLevel)" could be an 
        /// atom string that evalutes a given function value.  Not that this feature is not
        /// implemeted by Aggregate itself but is left up to the user; can throw NotImplementedException
        /// </summary>
        /// <param name="reference">A reference string that redefines how to compute the given value.</param>
        /// <returns>The value </returns>
        object GetReferencedValue(string reference);

        /// <summary>
        /// Either update this object to reflect changes in the source object.  or request the
        /// source object to update to reflect changes to this object.
        /// </summary>
        void UpdateSource();

        /// <summary>
        ///  Update this object to reflect changes to the source object.
        /// </summary>
        void UpdateAggregate();
        
    }
}
