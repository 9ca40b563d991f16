/*
 * Registers and runs the Visual Studio add-in that hosts the SQL editor features. During COM
 * registration and unregistration, static hooks add or remove the add-in key and preload value
 * under two versioned Visual Studio roots. At run time it splices the connect and
 * change-connection commands into the main menu and decides from a language service's name whether
 * an editor is a SQL editor. It also builds VSConnectionEditorWindow instances that hold a
 * reference back to it for service lookups.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.Win32;
using ZalriLio.SQLPrompt.CommonVS;
using ZalriLio.SQLPrompt.CommonVS.Editor;
using ZalriLio.SQLPrompt.CommonUI.Commands;
using ZalriLio.SQLPrompt.CommonUI.Options;
using System.IO;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Shell.Interop;
using System.Reflection;
using System.Data.SqlClient;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Options;

namespace ZalriLio.SQLPrompt.VSUI
{
    [
        ComVisible(true), ProgId("ZalriLio.SQLPrompt.VSUI.Connect"), 
        Guid("C0B20717-3EB7-48BB-B166-E214615003F1")
        ]
    public class Connect : BaseConnect
    {
        #region Constructors
        public Connect()
            : base(typeof(Connect))
        {
        }
        #endregion
        #region Public Properties
        public override Guid FontAndColorCategory
        {
            get { return FontAndColorCategoryGuid; }
        }
        #endregion
        
        #region Protected Methods
        /// <summary>
        /// Inserts a separator and the two connection commands before the first separator the base
        /// menu yields, and keeps the base separator too. For a base list of A, separator, B,
        /// separator, C the result is A, separator, Connect, Change, separator, B, separator, C. If
        /// the base yields no separator, the commands are never added; each enumeration creates new
        /// command objects.
        /// </summary>
        protected override IEnumerable<MenuCommand> GetMainMenuItems(SqlPromptOptions options, CommonUI.TaskExecuter.Executer executer)
        {
            var separatorShown = false;
            foreach (var item in base.GetMainMenuItems(options, executer))
            {
                if (item.IsSeparator && !separatorShown)
                {
                    yield return MenuCommand.Separator;
                    yield return new ConnectToServerCommand();
                    yield return new ChangeConnectionCommand();
                    separatorShown = true;
                }

                yield return item;
            }
        }

        public override bool IsSqlEditor(Guid langServiceID)
        {
            bool isSqlEditor = false;
            // The language service GUID is used as the service to query for IVsLanguageInfo; a
            // null result or a failed cast leaves the answer false.
            var serviceProvider = GetService(langServiceID, typeof(IVsLanguageInfo)) as IVsLanguageInfo;
            if (serviceProvider != null)
            {
                string languageName;
                serviceProvider.GetLanguageName(out languageName);
                // The name is compared after lowercasing, so "SQL" and "Sql" both count, while any
                // other name, or none, does not.
                if (languageName != null && languageName.ToLower() == "sql")
                    isSqlEditor = true;
            }

            return isSqlEditor;
        }

        public override VSEditorWindow CreateVSEditorWindow(IVsTextView textView, CommonUI.TaskExecuter.Executer taskExecuter,
                                                            ZalriLio.SQLPrompt.CommonUI.Utils.UIThreadInvoker
                                                                uiThreadInvoker, CommonUI.FontManager fontManager,
                                                            ZalriLio.SqlPrompt.Engine.EngineOptions engineOptions,
                                                            ZalriLio.SqlPrompt.Format.Layout.LayoutOptions layoutOptions,
                                                            ZalriLio.SqlPrompt.Options.UI.UIOptions uiOptions,
                                                            VSMainWindow vsMainWindow)
        {
            // Passes this add-in so the window can request the solution service during its
            // hierarchy walk.
            return new VSConnectionEditorWindow(this, textView, taskExecuter, uiThreadInvoker, fontManager, engineOptions, layoutOptions, uiOptions, vsMainWindow);
        }

        private static readonly Guid FontAndColorCategoryGuid = new Guid("{A27B4E24-A735-4d1d-B8E7-9716E1E3D8E0}");        
        #endregion
        
        #region Public Static Methods
        /// <summary>
        /// Runs during COM registration of the assembly. A type without a ProgID is skipped;
        /// otherwise both registry roots get the same entries.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterFunction(Type t)
        {
            string progId = BaseConnect.ProgID(t);
            if (progId == null)
                return;

            RegisterFunction("Software\\Microsoft\\VisualStudio\\8.0", progId);
            RegisterFunction("Software\\Microsoft\\VisualStudio\\9.0", progId);
        }

        /// <summary>
        /// Writes only under the current user: the add-in key with its display and load values, and
        /// a preload value named after the ProgID. CreateSubKey creates missing keys, so running it
        /// twice overwrites the same values instead of failing.
        /// </summary>
        private static void RegisterFunction(string registryKey, string progID)
        {
            if (registryKey == null)
                throw new ArgumentNullException("registryKey");
            if (progID == null)
                throw new ArgumentNullException("progID");

            // Get the Microsoft Visual Studio key for the current user.
            // http://msdn.microsoft.com/en-us/library/y51843z3(VS.80).aspx
            RegistryKey hklm = Registry.CurrentUser.CreateSubKey(registryKey);
            if (hklm == null)
                return;

            // The following code accesses the Visual Studio registry database for
            // preloading and managed add-ins.  
            // http://msdn.microsoft.com/en-us/library/7yazwync(VS.80).aspx
            RegistryKey addinKey = hklm.CreateSubKey("AddIns\\" + progID);
            RegistryKey preloadKey = hklm.CreateSubKey("PreloadAddInState");
            // The parent key is closed here, and the two subkeys opened from it stay usable
            // because each RegistryKey holds its own handle.
            hklm.Close();
            if (addinKey != null)
            {
                // Get assembly Module name. If multiple Modules exist in the assembly, change
                // the GetModules()[0] to the appropiate module.
                Assembly asm = Assembly.GetExecutingAssembly();
                Module[] asmModules = asm.GetModules();
                string path = String.Empty;

                if (asmModules.Length >= 0)
                    path = Path.GetDirectoryName(asmModules[0].FullyQualifiedName);

                //Generates the appropriate registry entries for each key.                
                addinKey.SetValue("FriendlyName", Registration.FriendlyName);
                addinKey.SetValue("Description", Registration.Description);
                addinKey.SetValue("LoadBehavior", 1, RegistryValueKind.DWord);
                addinKey.SetValue("CommandPreload", 1, RegistryValueKind.DWord);
                addinKey.SetValue("SatelliteDllName", "SqlPromptTopMenuDecoration.dll");
                addinKey.SetValue("SatelliteDllPath", path);
                addinKey.Close();
            }   
         
            // The preload value is named by ProgID so UnregisterFunction can delete exactly this
            // entry.
            if (preloadKey != null)
            {                            
                preloadKey.SetValue(progID, 1, RegistryValueKind.DWord);                
                preloadKey.Close();
            }            
        }

        /// <summary>
        /// Mirror of RegisterFunction for COM unregistration: both registry roots are cleaned for
        /// the type's ProgID, and a type without a ProgID is skipped.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterFunction(Type t)
        {
            string progId = ProgID(t);
            if (progId == null)
                return;

            UnregisterFunction("Software\\Microsoft\\VisualStudio\\8.0", progId);
            UnregisterFunction("Software\\Microsoft\\VisualStudio\\9.0", progId);
        }

        /// <summary>
        /// Removes the add-in key from HKCU and the preload value from both HKCU and HKLM. If
        /// the HKCU key cannot be opened for writing, nothing is removed; if HKLM cannot, its
        /// preload value is left in place.
        /// </summary>
        private static void UnregisterFunction(string registryKey, string progID)
        {      
            if (registryKey == null)
                throw new ArgumentNullException("registryKey");
            if (progID == null)
                throw new ArgumentNullException("progID");

            // Get the Microsoft Visual Studio key for the current user.
            // http://msdn.microsoft.com/en-us/library/y51843z3(VS.80).aspx
            RegistryKey hkcu = Registry.CurrentUser.OpenSubKey(registryKey, true);
            if (hkcu == null)
                return;
            // Only a SecurityException from opening the machine-wide key is swallowed, and hklm
            // then stays null.
            RegistryKey hklm = null;
            try
            {
                hklm = Registry.LocalMachine.OpenSubKey(registryKey, true);
            }
            catch (System.Security.SecurityException)
            {
            }

            string keyname = "AddIns\\" + progID;
            // CreateSubKey opens PreloadAddInState and creates it when absent, so both handles can
            // exist even if nothing was registered there.
            RegistryKey preknlm = hklm == null ? null : hklm.CreateSubKey("PreloadAddInState");
            RegistryKey prekncu = hkcu.CreateSubKey("PreloadAddInState");

            // Each removal has its own try, so a missing key or value, which throws
            // ArgumentException, does not stop the remaining removals.
            try
            {
                hkcu.DeleteSubKeyTree(keyname);
            }
            catch (ArgumentException)
            {
            }
            try
            {
                if (preknlm != null)
                    preknlm.DeleteValue(progID);
            }
            catch (ArgumentException)
            {
            }
            try
            {
                if (prekncu != null)
                    prekncu.DeleteValue(progID);
            }
            catch (ArgumentException)
            {
            }            
            // Child keys are closed before their parents, and the current-user root is closed
            // last.
            if (prekncu != null)
                prekncu.Close();
            if (preknlm != null)
                preknlm.Close();
            if (hklm != null)
                hklm.Close();
            hkcu.Close();
        }
        #endregion
    }
}
