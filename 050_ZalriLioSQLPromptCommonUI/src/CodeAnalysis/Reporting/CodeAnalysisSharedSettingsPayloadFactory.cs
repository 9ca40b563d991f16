/*
 * Builds the usage payload for saving shared code analysis settings. It reports whether the path
 * changed, whether the new path sits in the default file's folder, whether it has the default file
 * name, and the settings identifier.
 */
using System.IO;
using System;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Reporting
{
    public static class CodeAnalysisSharedSettingsPayloadFactory
    {
        public static PayloadItem[] CreatePayload(string codeAnalysisSettingsDefaultFileFullPath, Guid settingsFileIdentifier, string oldPath, string newPath)
        {
            // Every comparison here ignores case, so "C:\X\A.casettings" and "c:\x\a.casettings"
            // count as the same path.
            var isPathChanged = String.Compare(oldPath, newPath, StringComparison.OrdinalIgnoreCase) != 0;
            var defaultDirectoryPath = Path.GetDirectoryName(codeAnalysisSettingsDefaultFileFullPath);
            // This is a plain text prefix test, so a path in a subfolder of the default directory
            // also counts as the default folder.
            var isDefaultFolder = newPath.StartsWith(defaultDirectoryPath, StringComparison.OrdinalIgnoreCase);
            var isDefaultFilename = String.Compare(Path.GetFileName(codeAnalysisSettingsDefaultFileFullPath), Path.GetFileName(newPath), StringComparison.OrdinalIgnoreCase) == 0;

            return new[]
            {
                new PayloadItem("isPathChanged", isPathChanged ),
                new PayloadItem("isDefaultFolder", isDefaultFolder),
                new PayloadItem("isDefaultFilename", isDefaultFilename),
                new PayloadItem("settingsGuid", settingsFileIdentifier.ToString("N").ToUpper())
            };
        }
    } 
}
