using System;
using OpenMI.Standard;
using OpenWeb.Sdk;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Defines the severity levels for messages
    /// </summary>
    public enum ELogSeverity : int
    {
        /// <summary>
        /// Messages of this category represent errors which typically result in a stop of the
        /// execution of the composition.
        /// </summary>
        Error = 0

        ,
        /// <summary>
        /// Messages of this type contain valuable information but may not result in any erroneous situation.
        /// </summary>
        Warning = 1

        ,
        /// <summary>
        /// Messages of this type are raised when specific events occur in the composition. These may be logged by
        /// component application authors on times of control of exchanges or of initialisation or finish or other
        /// states. They will also occur on set format input and output controls on exchanges.
        /// </summary>
        Event = 2

        ,
        /// <summary>
        /// Messages of this type are meant to be displayed in a user interface providing feedback to the users of the
        /// composition. They are typically raised on time step intervals or similar to provide a display of what is
        /// going on.
        /// </summary>
        Status = 3


        ,
        /// <summary>
        /// Messages of this type contain information about the progress of the execution of a composition.
        /// </summary>
        Progress = 4

        ,
        /// <summary>
        /// Messages of this type contain debug information at a level higher than the definition of the message class.
        /// This class contains the least detailed level of debugging information.
        /// </summary>
        Debug1 = 5

        ,
        /// <summary>
        /// Messages of this type contain debug information at a level higher than the definition of the message class. 
        /// This class contains the most detailed level of debugging information. This class may result in more
        /// comprehensive messages compared to the other categories and could slow down the execution of the
        /// composition.
        /// </summary>
        Debug2 = 6
    }

    /// <summary>
    /// Defines a logger for messages of the various severity levels
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Lets callers skip building a message when its severity is filtered out.
        /// </summary>
        bool IsActive(ELogSeverity s);

        /// <summary>
        /// Severity threshold held as a string; how it maps to ELogSeverity is left to the
        /// implementation.
        /// </summary>
        string Severity
        {
            get;
            set;
        }

        string Name
        {
            get;
        }

        /// <summary>
        /// The lower values mark the more severe messages, from Error at 0 up to Debug2 at 6.
        /// </summary>
        void Log(ELogSeverity severity, string message);

        void Log(ELogSeverity severity, string sender, string message);
    }
}
