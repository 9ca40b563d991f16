/*
 * Opens the bulk code analysis window as a modal dialog. The constructor only stores the issue
 * provider, service source, file-system abstractions, auto-fixer and licence. Each run builds a
 * new CodeAnalysisWindow from them, so no window state carries over between runs.
 */
using ZalriLio.SQLPrompt.CommonUI.BulkActions.CodeAnalysis;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Interfaces;
using ZalriLio.SqlPrompt.Analysis.AutoFixes;
using ZalriLio.SqlPrompt.Core.IO.FileSystem;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    /// <summary>
    /// Status is not overridden, so availability follows DefaultCommandImpl.
    /// </summary>
    public class ShowBulkCodeAnalysisCommand : DefaultCommandImpl
    {
        private readonly IListOfIssuesProvider _listOfIssuesProvider;
        private readonly IServiceSource _serviceSource;
        private readonly IDirectory _directory;
        private readonly IFile _file;
        private readonly FileAutoFixer _fileAutoFixer;
        private readonly ILicence _licence;

        public ShowBulkCodeAnalysisCommand(string name, string caption,
                                              IListOfIssuesProvider listOfIssuesProvider, IServiceSource serviceSource, IDirectory directory, IFile file,
                                              FileAutoFixer fileAutoFixer, ILicence licence) : base(name, caption, MenuIcons.DiligentlyUnknownIcon, @"SQL::Ctrl+B, Ctrl+A")
        {
            _listOfIssuesProvider = listOfIssuesProvider;
            _serviceSource = serviceSource;
            _directory = directory;
            _file = file;
            _fileAutoFixer = fileAutoFixer;
            _licence = licence;
        }

        protected override void DoAction()
        {
            var codeAnalysisWindow = new CodeAnalysisWindow(_listOfIssuesProvider, _serviceSource, _directory, _file,
                _fileAutoFixer, _licence);
            // ShowDialog blocks until the window closes, and nothing is read back from the window
            // afterwards.
            codeAnalysisWindow.ShowDialog();
        }
    }
}
