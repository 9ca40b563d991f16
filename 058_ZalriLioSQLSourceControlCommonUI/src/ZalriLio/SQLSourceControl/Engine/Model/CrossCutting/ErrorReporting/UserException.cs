using System;

namespace ZalriLio.SQLSourceControl.Engine.Model.CrossCutting.ErrorReporting
{
    /// <summary>
    /// An error the user can act on, shown as it is and not reported (written from the callers: a
    /// description and the details beneath it).
    /// </summary>
    public class UserException : Exception
    {
        public UserException(string description, string details) : base(description)
        {
            Description = description;
            Details = details;
        }

        public string Description { get; }

        public string Details { get; }
    }
}
