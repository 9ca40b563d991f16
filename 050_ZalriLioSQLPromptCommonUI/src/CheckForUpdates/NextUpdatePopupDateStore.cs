/*
 * Stores the date of the next update popup as text in a file in the application data folder; Load
 * returns the current UTC time when no file exists yet.
 */
using ZalriLio.SqlPrompt.Core.IO.ApplicationData;
using System;
using System.IO;

namespace ZalriLio.SQLPrompt.CommonUI.CheckForUpdates
{
    public sealed class NextUpdatePopupDateStorePath : ApplicationDataFilePath
    {
        public NextUpdatePopupDateStorePath(IApplicationDataPath applicationDataPath)
            : base(applicationDataPath, "NextUpdatePopupDate.txt")
        {
        }
    }

    public sealed class NextUpdatePopupDateStore
    {
        private readonly string _path;
        
        public NextUpdatePopupDateStore(NextUpdatePopupDateStorePath path)
        {
            // Assigning to a string field relies on a conversion from the path type to its full
            // file path.
            _path = path;
        }
        
        public DateTime Load()
        {
            // With no file yet, the result is the current UTC time, so a missing date reads as
            // "now".
            return File.Exists(_path) ?
                DateTime.Parse(File.ReadAllText(_path)) : DateTime.UtcNow;
        }

        public void Save(DateTime nextUpdatePopupDate)
        {
            // Written in the current culture's default format, the same format DateTime.Parse uses
            // when Load reads it back.
            File.WriteAllText(_path, nextUpdatePopupDate.ToString());
        }
    }
}
