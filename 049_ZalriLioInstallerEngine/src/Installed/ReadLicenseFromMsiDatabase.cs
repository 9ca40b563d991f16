/*
 * Opens an installed product's cached MSI package read-only and searches its CustomAction table
 * for either of two licensing trial actions. It returns the Target column of the first match as
 * the stored activation. A failed query, no matching row or any exception gives null, and errors
 * are logged.
 */
using System;
using Microsoft.Win32;
using ZalriLio.InstallerEngine.Msi;
using ZalriLio.Installer.Logging;

namespace ZalriLio.InstallerEngine.Installed
{
    /// <summary>
    /// Reads Installer Data from the MSI Database.
    /// </summary>
    public class ReadLicenseFromMsiDatabase
    {
        private static readonly ILog s_Log = LogManager.GetLogger("ReadLicenseFromMsiDatabase");

        private readonly string m_LocalPackage;

        public ReadLicenseFromMsiDatabase(string localPackage)
        {
            m_LocalPackage = localPackage;
        }

        /// <summary>
        /// Returns the activation code if the product was activated in this installation.
        /// </summary>
        public string LicensingActivation
        {
            get
            {
                try
                {
                    // Both the database and the view are disposed on every path, including the
                    // early return from inside the loop.
                    using (var db = new MSIDatabase(m_LocalPackage, MSIDatabase.OpenMode.Readonly))
                    using (var view = new MSIView(db, "SELECT Action, Source, Target FROM CustomAction WHERE Action='InitializeLicensingTrial' OR Action ='Licensing.InitializeTrial'"))
                    {
                        var result = view.Execute();
                        if (result == MsiErrorCode.Success)
                        {
                            foreach (MsiTableRow row in view)
                            {
                                s_Log.Info("Examining row " + row.GetColString(0));
                                // Column 2 is Target in the SELECT order; only the first row is
                                // read, so when both actions are present the result depends on
                                // MSI's row order.
                                return row.GetColString(2);
                            }
                        }
                        else
                        {
                            s_Log.Error("Failed to execute MSI query : " + result.Describe());
                        }
                    }
                }
                catch(Exception e)
                {
                    s_Log.Error("Failed to get the previous activation");
                    s_Log.Error(e);
                }

                return null;
            }
        }
    }
}
