/*
 * Carries which side a find request is for and the phrase to search for, both fixed at
 * construction.
 */
using System;

namespace ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes
{
    public sealed class ShowFindEventArgs : EventArgs
    {
        public ShowFindEventArgs(bool leftSide, string findPhrase)
        {
            LeftSide = leftSide;
            FindPhrase = findPhrase;
        }

        public bool LeftSide { get; }

        public string FindPhrase { get; }
    }
}
