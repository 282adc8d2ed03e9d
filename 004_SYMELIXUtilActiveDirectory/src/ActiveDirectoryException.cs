using System;

namespace SYMELIX.Util.ActiveDirectory
{
    /// <summary>
    /// Represents errors that occur during DirectoryServices 
    /// operations.
    /// </summary>
    [Serializable()]
    public class ActiveDirectoryException : Exception
    {
        /// <summary>
        /// The three constructors follow the standard Exception pattern so callers can wrap a
        /// directory failure with its cause.
        /// </summary>
        public ActiveDirectoryException() : base() { }
        public ActiveDirectoryException(string message) : base(message) { }
        public ActiveDirectoryException(string message, Exception inner) : base(message, inner) { }
    }
}
