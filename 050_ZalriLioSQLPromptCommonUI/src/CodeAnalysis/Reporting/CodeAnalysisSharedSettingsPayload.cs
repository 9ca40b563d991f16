/*
 * Builds a usage-reporting payload that describes where code analysis settings were saved. The
 * constructor compares the old and new settings paths once and stores three flags. ToDictionary
 * emits those flags with the settings identifier.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.SqlPrompt.Metadata.CodeAnalysis;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Reporting
{
    public class CodeAnalysisSharedSettingsPayload : IFeatureReportingPayload
    {
        public const string IsPathChangedKey = "isPathChanged";
        public const string IsDefaultFolderKey = "isDefaultFolder";
        public const string IsDefaultFilenameKey = "isDefaultFilename";
        public const string SettingsGuidKey = "settingsGuid";

        public Guid SettingsFileIdentifier { get; }
        public bool IsPathChanged { get; private set; }
        public bool IsDefaultFolder { get; private set; }
        public bool IsDefaultFilename { get; private set; }

        public CodeAnalysisSharedSettingsPayload(Guid settingsFileIdentifier, string oldPath, string newPath)
        {
            SettingsFileIdentifier = settingsFileIdentifier;
            SetupPayloadsPaths(oldPath, newPath);
        }

        public IDictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                { IsPathChangedKey, IsPathChanged },
                { IsDefaultFolderKey, IsDefaultFolder },
                { IsDefaultFilenameKey, IsDefaultFilename },
                { SettingsGuidKey, SettingsFileIdentifier.ToString("N").ToUpper() }
            };
        }

        /// <summary>
        /// This method is internal virtual so a derived class can supply a different default
        /// settings file path. It is called from the base constructor, before any derived
        /// constructor body runs.
        /// </summary>
        internal virtual string GetCodeAnalysisSettingsDefaultFolderFullPath()
        {
            return CodeAnalysisConsts.DefaultCodeAnalysisSettingsFileFullPath;
        }

        private void SetupPayloadsPaths(string oldPath, string newPath)
        {
            string defaultFilePath = GetCodeAnalysisSettingsDefaultFolderFullPath();
            string defaultFolderPath = Path.GetDirectoryName(defaultFilePath);
            
            // The comparison is ordinal and ignores case, so C:\A\x.casettings and
            // c:\a\X.CASETTINGS count as unchanged.
            IsPathChanged = string.Compare(oldPath, newPath, StringComparison.OrdinalIgnoreCase) != 0;
            // This is a prefix test, so a file anywhere at or below the default folder, including
            // subfolders, counts as being in it. A null newPath makes this call throw.
            IsDefaultFolder = newPath.StartsWith(defaultFolderPath, StringComparison.OrdinalIgnoreCase);

            IsDefaultFilename = string.Compare(Path.GetFileName(defaultFilePath), Path.GetFileName(newPath), StringComparison.OrdinalIgnoreCase) == 0;
        }
    }
}
