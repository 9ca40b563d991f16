/*
 * Asks for passwords for the given backup files through the supplied dialog service, returning the
 * files paired with passwords.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Services.DataSources
{
    public interface IBackupAskForPasswordDialogLauncherService
    {
        IEnumerable<FileWithPassword> AskForPasswords(IEnumerable<FileWithPassword> filesThatNeedPasswords, IDialogService dialogService);
    }
}
