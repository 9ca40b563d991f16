/*
 * Builds the watermark text for the commit message box. It asks the view controller for the
 * current linked database and, if there is one, runs the additional-watermark visitor over its
 * script folder project root. The base label text is returned alone, or followed by a blank line
 * and the extra text.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit
{
    internal sealed class CommitMessageWatermarkProvider
    {
	    private readonly IViewController m_ViewController;
        private readonly CommitMessageAdditionalWatermarkProvider m_AdditionalWatermarkProvider;

        public CommitMessageWatermarkProvider(IViewController viewController, CommitMessageAdditionalWatermarkProvider additionalWatermarkProvider)
        {
            if (viewController == null)
            {
                throw new ArgumentNullException("viewController");
            }
            if (additionalWatermarkProvider == null)
            {
                throw new ArgumentNullException("additionalWatermarkProvider");
            }

            m_ViewController = viewController;
            m_AdditionalWatermarkProvider = additionalWatermarkProvider;
        }

        public string GetWatermark()
        {
		    Engine.Interfaces.Comparison.ThreeDatabase.IMigrationsLinkedDatabaseDetails migrationsLinkedDatabaseDetails;
			// With no linked database the result is an empty string, not the base label.
			if (m_ViewController.TryGetCurrentLinkedDatabase(out migrationsLinkedDatabaseDetails))
			{
				var additionalWatermark = migrationsLinkedDatabaseDetails.ScriptFolderProjectRoot.Accept(m_AdditionalWatermarkProvider);
				// For a TFS root the result is the label, two newlines, then the TFS text.
				return string.IsNullOrEmpty(additionalWatermark)
					? Resources.CommonUI.UiStrings.UiStrings.ToCommitTabHeaderLabelText
					: Resources.CommonUI.UiStrings.UiStrings.ToCommitTabHeaderLabelText + Environment.NewLine + Environment.NewLine + additionalWatermark;
			}
		
            return string.Empty;
        }
    }
}
