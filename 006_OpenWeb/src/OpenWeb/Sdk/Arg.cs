using System;
using System.IO;
using OpenMI.Standard;
using OpenWeb.Sdk;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Specifies the type of an argument 
    /// </summary>
    public enum ArgType
    {
        /// <summary>
        /// Specifies an argument of type string
        /// </summary>
        String
        ,
        /// <summary>
        /// Specifies an argument of type int
        /// </summary>
        Int
        ,
        /// <summary>
        /// Specifies an argument of type double
        /// </summary>
        Double
        ,
        /// <summary>
        /// Specifies an argument of type FileInfo
        /// </summary>
        FileInfo
        ,
        /// <summary>
        /// Specifies an argument of type DirectoryInfo
        /// </summary>
        DirectoryInfo
    }

    /// <summary>
    /// An argument, identified by a key, with a value held as a string
    /// </summary>
    public interface IArg
    {
        /// <summary>
        /// The identifier the argument is looked up by.
        /// </summary>
        string Key
        {
            get;
        }

        string Description
        {
            get;
        }

        /// <summary>
        /// The value is always carried as a string, whatever Type says, so readers must convert it
        /// according to Type.
        /// </summary>
        string Value
        {
            get;
            set;
        }

        /// <summary>
        /// Tells how Value is to be read, such as a number or a file path.
        /// </summary>
        ArgType Type
        {
            get;
        }
    }
}
