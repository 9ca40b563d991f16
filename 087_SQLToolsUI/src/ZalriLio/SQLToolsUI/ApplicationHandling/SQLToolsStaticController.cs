/*
 * Shows a folder data source's parser messages in a modal dialog owned by the main form, and turns
 * the user's choice into control flow. OK, Abort and any other result return normally, Cancel
 * throws OperationCancelledException and Retry throws RetryOperationException. The dialog runs
 * through mainForm.Invoke, so it is shown on the main form's UI thread, and an exception thrown
 * inside the delegate comes back to the caller of Invoke.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;
using System.Windows.Forms;
using ZalriLio.Shared.Utils;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public class SQLToolsStaticController
    {
        public static void DisplayParserMessagesDialog(FolderDataSource dataSource, IList<ParserMessage> messages)
        {
            // An empty message list returns at once without building the form, so the caller goes
            // on exactly as if OK had been chosen.
            if (messages.Count > 0)
            {
                MethodInvoker dialog = null;

                // The using block disposes the form after Invoke returns, and also when a Cancel
                // or Retry exception leaves the block.
                using (Common.ParserMessagesForm form = new Common.ParserMessagesForm(dataSource.Path, messages, true))
                {
                    MainForm.MainForm mainForm = ApplicationConfiguration.MainForm;

                    if (dialog == null)
                        dialog = delegate
                                     {
                                         DialogResult result = form.ShowDialog(ApplicationConfiguration.MainForm);
                                         switch (result)
                                         {
                                             case DialogResult.OK:
                                                 // Allow process to continue as per normal
                                                 break;
                                             case DialogResult.Cancel:
                                                 throw new OperationCancelledException("Parser errors were found");
                                             case DialogResult.Retry:
                                                 throw new RetryOperationException();
                                             case DialogResult.Abort:
                                                 // Allow process to continue as per normal
                                                 break;
                                         }
                                     };
                    
                    mainForm.Invoke(dialog);
                }

            }
        }
    }
}
