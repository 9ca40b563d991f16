/*
 * Holds two deployment-script settings, the output folder and the text encoding, both stored under
 * the application's "UI" key with computed defaults. The constructor builds both settings, creates
 * the default folder if that folder is in use and missing, and then makes the folder path end in a
 * backslash so callers can append file names directly.
 */
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;
using System;
using System.IO;

namespace ZalriLio.SqlServer.SharedGUI.Services.Settings;

public class DeploymentScriptSettingsService : IDeploymentScriptSettingsService
{
    private readonly IApplicationDetailsService m_ApplicationDetails;
    private readonly IntSetting m_DeploymentScriptEncoding;
    private readonly StringSetting m_DeploymentScriptFolderPath;

    public DeploymentScriptSettingsService(IApplicationDetailsService applicationDetails)
    {
        m_ApplicationDetails = applicationDetails;
        var registryKey = applicationDetails.GetRegistryKey("UI");
        m_DeploymentScriptFolderPath = new StringSetting(registryKey, "BackupDirectory", GetDefaultDeploymentScriptFolderPath());
        m_DeploymentScriptEncoding = new IntSetting(registryKey, "DefaultEncoding", (int)GetDefaultDeploymentScriptEncoding());
        // This runs before the backslash fix below. If it falls back to the bare Personal folder,
        // that path still gets its trailing backslash.
        CreateFolderIfNecessary();

        if (!m_DeploymentScriptFolderPath.Value.EndsWith("\\"))
        {
            m_DeploymentScriptFolderPath.Value = m_DeploymentScriptFolderPath.Value + "\\";
        }
    }

    public string DeploymentScriptFolderPath
    {
        get => m_DeploymentScriptFolderPath.Value;
        set => m_DeploymentScriptFolderPath.Value = value;
    }

    public EncodingType DeploymentScriptEncoding
    {
        get => (EncodingType)m_DeploymentScriptEncoding.Value;
        set => m_DeploymentScriptEncoding.Value = (int)value;
    }

    private string GetDefaultDeploymentScriptFolderPath()
    {
        // The result is the Personal folder, then the application name, then "SQL Scripts\". It
        // already ends in a backslash, so the constructor's append leaves an unchanged default
        // alone.
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Path.Combine(m_ApplicationDetails.ApplicationName, @"SQL Scripts\"));
    }

    private EncodingType GetDefaultDeploymentScriptEncoding()
    {
        // The default encoding is EncodingType's zero value.
        return default(EncodingType);
    }

    private void CreateFolderIfNecessary()
    {
        try
        {
            // Only the default location is created automatically; a user-chosen path that does not
            // exist is left as it is. If creation fails, the setting is overwritten with the
            // Personal folder. The outer catch swallows every other error, so this method never
            // throws.
            if (DeploymentScriptFolderPath == GetDefaultDeploymentScriptFolderPath() && !Directory.Exists(DeploymentScriptFolderPath))
            {
                try
                {
                    Directory.CreateDirectory(DeploymentScriptFolderPath);
                }
                catch
                {
                    DeploymentScriptFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
            }
        }
        catch (Exception)
        {
        }
    }
}
