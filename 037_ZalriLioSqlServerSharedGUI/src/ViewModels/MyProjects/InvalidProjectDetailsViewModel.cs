/*
 * Stands in the project list for a file that could not be shown, and builds a message naming the
 * file from the reason. Because it derives from ProjectDetailsViewModel, it sits in the same lists
 * as valid projects. The filter in MyProjectsViewModel matches it by file name only, and the
 * sorter puts it last.
 */
using System;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.MyProjects
{
    public class InvalidProjectDetailsViewModel : ProjectDetailsViewModel
    {
        public InvalidProjectDetailsViewModel(string fileName, InvalidProjectReason reason)
        {
            FileName = fileName;
            Reason = reason;
        }

        public InvalidProjectReason Reason { get; }

        public string Message
        {
            get
            {
                switch (Reason)
                {
                    case InvalidProjectReason.Corrupt:
                        return "Could not display " + FileName + " because it does not appear to be a SQL Compare project file";
                    case InvalidProjectReason.CouldNotOpen:
                        return "Could not display " + FileName + " because it could not be opened";
                    case InvalidProjectReason.Other:
                        return "Could not display " + FileName;
                }
                // A Reason outside the three handled values makes reading Message throw.
                throw new ArgumentOutOfRangeException();
            }
        }
    }
}
