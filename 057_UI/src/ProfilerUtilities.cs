/*
 * Gathers static helpers for the UI. They cover user settings kept in the registry, binary
 * serialization for copying projects, text for project, method and path descriptions, Windows
 * message pumping, and COM+ and service lookups. Settings go through ReadSetting and WriteSetting
 * under one per-user registry key, and the tick flag is read only once, when the type initializes.
 * Service image paths are parsed into full executable paths, and each path's version-check result
 * is cached in a static table. A label subclass at the end paints its text rotated so it reads
 * bottom to top.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Cryptography;

using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Memory;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using ZalriLio.Profiler.Interop.ComPlus;
using System.ServiceProcess;
using System.Runtime.Serialization.Formatters.Binary;
using ZalriLio.Profiler.Transfer;


internal sealed partial class ProfilerUtilities {
    public ProfilerUtilities() {}

    /// <summary>
    /// Sequential int fields laid out as the native message record that PeekMessage,
    /// TranslateMessage and DispatchMessage fill or read through the ref parameter.
    /// </summary>
    private struct NativeMessage {
        public int Hwnd;
        public int Message;
        public int WParam;
        public int LParam;
        public int Time;
        public int PointX;
        public int PointY;
    }

    [DllImport("user32.dll", EntryPoint = "PeekMessage")]
    static private extern bool PeekMessage(ref NativeMessage msg, int hwnd, int min, int max, int removeMsg);
    [DllImport("user32.dll", EntryPoint = "TranslateMessage")]
    static private extern bool TranslateMessage(ref NativeMessage msg);
    [DllImport("user32.dll", EntryPoint = "DispatchMessage")]
    static private extern bool DispatchMessage(ref NativeMessage msg);

    /// <summary>
    /// Passing -1 means the depth test in the recursion never reaches zero (it goes -1, -2, ...),
    /// so every descendant control is refreshed.
    /// </summary>
    static public void RefreshControl(Control control) {
        EnableControlAndChildren(control, -1); 
    }

    // Repaints the control and its children down to the given depth (-1: all of them).
    static private void EnableControlAndChildren(Control control, int depth) {
        control.Refresh();
        // A depth of 1 refreshes this control and its direct children only, because each child is
        // then called with depth 0 and stops after refreshing itself.
        if (depth == 0) return;
        foreach (Control child in control.Controls) {
            EnableControlAndChildren(child, depth - 1);
        }
    }

    static public string ApplicationTitle {
        get {
            Version ver = Assembly.GetExecutingAssembly().GetName().Version;
            return string.Format("ANTS Profiler {0}", ver.ToString());
        }
    }

    /// <summary>
    /// Counterpart of SerializeToBytes: the type argument is used only for an empty array, and
    /// otherwise the formatter decides the returned type from the stream.
    /// </summary>
    public static object DeserializeObject(byte[] serializedObject, Type type) {
        //if not serialized data just create an instance of the type
        if (serializedObject.Length == 0) {
            return Activator.CreateInstance(type);
        }
        //create a memory stream
        BinaryFormatter binaryFormeter = new BinaryFormatter();
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(serializedObject, 0, serializedObject.Length);
        // Rewinds after writing, since Deserialize reads from the current position, which would
        // otherwise be the end of the data.
        memoryStream.Seek(0, SeekOrigin.Begin);
        return binaryFormeter.Deserialize(memoryStream);
    }

    /// <summary>
    /// Deep copy by a binary round trip, so the clone shares no serializable object graph with the
    /// original; Project and everything it references must be serializable or the formatter throws.
    /// </summary>
    public static Project CloneProject(Project projectToCopy) {
        byte[] bytes = SerializeToBytes(projectToCopy);
        return (Project) DeserializeObject(bytes, typeof(Project));
    }

    public static byte[] SerializeToBytes(Object obj) {

        //serialize the file to the memory stream
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        MemoryStream memoryStream = new MemoryStream();
        binaryFormatter.Serialize(memoryStream, obj);
        //get a byte array from the memory stream
        byte[] serializedObject = memoryStream.ToArray();
        return serializedObject;            
    }
    

    /// <summary>
    /// Builds one line such as "memory of Windows service: my description". Any non-memory profiler
    /// type is described as performance, and an application type outside the four cases leaves the
    /// middle part empty.
    /// </summary>
    public static string DescribeProject(Project project) {
        string profilerType = "performance";
        if (project.ProfilerType == ZalriLio.Profiler.Engine.ProfilerType.Memory) profilerType = "memory";
        string appType = "";
        switch (project.ApplicationDefinition.Type) {
            case AppType.Desktop:
                appType = ".NET desktop application";
                break;
            case AppType.Web:
                appType = "ASP.NET web application";
                break;
            case AppType.COMPlus:
                appType = "COM+ server application";
                break;
            case AppType.Service:
                appType = "Windows service";
                break;
        }
        string appDescription = project.Description;
        string text = string.Format("{0} of {1}: {2}", profilerType, appType, appDescription);
        return text;
    }

    /// <summary>
    /// Text for the method filter setting: include and exclude lists are joined by
    /// CondenseNamespacesIntoFlowingText, and a value outside the four cases gives an empty string.
    /// </summary>
    static public string DescribeMethodsToProfile(Project project) {
        switch (project.MethodsToProfile) {
            case MethodsToProfile.All:
                return "Profiled all .NET methods";
            case MethodsToProfile.AllDebug:
                return "Profiled only .NET methods that have source code";
            case MethodsToProfile.CustomInclude:
                return "Profiled .NET methods that start with " + CondenseNamespacesIntoFlowingText(project.NamespacesToInclude);
            case MethodsToProfile.CustomExclude:
                return "Profiled .NET methods that do not start with " + CondenseNamespacesIntoFlowingText(project.NamespacesToExclude);
        }
        return string.Empty; //shouldn't ever happen
    }

    /// <summary>
    /// Joins with commas and puts " or " before the last item, so {"A","B","C"} gives "A, B or C",
    /// one item gives "A", and an empty array gives "".
    /// </summary>
    static private string CondenseNamespacesIntoFlowingText(string[] namespaces) {
        string text = string.Empty;
        for (int i = 0; i < namespaces.Length; i++) {
            text += namespaces[i];
            if (i == namespaces.Length - 2) text += " or "; 
            else if (i != namespaces.Length - 1) text += ", "; 
        }            
        return text;
    }


    /// <summary>
    /// Paths under 60 characters are returned as they are; longer ones keep the first 17 and last
    /// 37 characters around "...", so a 100-character path becomes 57 characters.
    /// </summary>
    static public string TruncatePath(string file) {
        if (file.Length < 60) return file;
        return file.Substring(0, 17) + "..." + file.Substring(file.Length - 37);
    }

    static public void WriteSetting(string entryName, object value) {
        const string regKey = @"Software\ZalriLio\ANTS Profiler\3";
        // CreateSubKey opens the per-user settings key or creates it if absent, so writes succeed
        // on first run.
        RegistryKey key = Registry.CurrentUser.CreateSubKey(regKey);
        key.SetValue(entryName, value);
        key.Close();
    }

    static public object ReadSetting(string entryName, object defaultvalue) {
        const string regKey = @"Software\ZalriLio\ANTS Profiler\3";
        // Returns defaultvalue both when the settings key is missing and when the entry is absent
        // from it.
        RegistryKey key = Registry.CurrentUser.OpenSubKey(regKey);
        if (key == null) {
            return defaultvalue;
        }
        object result = key.GetValue(entryName, defaultvalue);
        key.Close();
        return result;
    }

    static public bool ShowStartupScreen {
        get {
            // Defaults to 1, so the startup screen shows until a zero is stored; the cast expects
            // an integer value, which is how the setter and WriteBoolSetting store it.
            int showStartupScreen = (int) ReadSetting("Show startup screen", 1);
            if (showStartupScreen != 0) return true; else return false;
        }
        set {
            WriteSetting("Show startup screen", value ? 1 : 0);
        }
    }

    static public bool ReadBoolSetting(string entryName) {
        // A missing entry reads as 0 and so as false; any non-zero stored integer is true.
        int result = (int) ReadSetting(entryName, 0);
        if (result != 0) return true; else return false;
    }

    static public void WriteBoolSetting(string entryName, bool value) {
        WriteSetting(entryName, value ? 1 : 0);
    }

    /// <summary>
    /// Moves item to the front of a fixed-length most-recently-used array, matching existing
    /// entries case-insensitively after trimming; a blank item leaves the list unchanged, and the
    /// stored text keeps the caller's casing.
    /// </summary>
    static public void AddToRecentList(string item, ref string[] MRUList) {
        string itemTrimmed = item.ToUpper().Trim();
        if (itemTrimmed.Length == 0) return;
        //shift all items down in the array if the item is the same 
        for (int i = 0; i < MRUList.Length; i++) {
            if(MRUList[i] != null) {
                string listItemTrimmed = MRUList[i].ToUpper().Trim();
                if(listItemTrimmed == itemTrimmed) {
                    for(int j = i; j < MRUList.Length - 1; j++) {
                        MRUList[j] = MRUList[j+1];
                    }
                }
            }
        }
        //shift the oldest out
        for (int i = MRUList.Length - 1; i > 0; i--) {
            MRUList[i] = MRUList[i - 1];
        }
        MRUList[0] = item;
    }

    /// <summary>
    /// Dispatches pending messages whose id is 15 (both filter bounds) for any window of the
    /// calling thread, removing each as it is peeked; other messages stay queued.
    /// </summary>
    static public void PumpMessages() {
        NativeMessage msg = new NativeMessage();
        while (PeekMessage(ref msg, 0, 15, 15, 1)) {
            TranslateMessage(ref msg);
            DispatchMessage(ref msg);
        }
    }

    /// <summary>
    /// Returns the 16-byte MD5 digest of the file contents, or null if the file cannot be opened or
    /// read; FileShare.Read lets other readers keep the file open.
    /// </summary>
    static public byte[] ComputeFileHash(string filePath) {
        try {
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] result = md5.ComputeHash(fs);
                return result;
            }
        } catch (Exception) {
            //file doesn't exist or can't open it
            return null;
        }
    }

    /// <summary>
    /// Maps a parsed executable path to whether the engine's CheckFileVersion accepted it, so later
    /// lookups of the same path skip the check.
    /// </summary>
    static private Hashtable aspNetReadinessCache = new Hashtable();
    /// <summary>
    /// Reads the service's ImagePath from the machine registry, reduces it to a full executable
    /// path, and returns true only when that file passes CheckFileVersion. filePath stays null if
    /// the key, the value or the parsing fails, but it is set even when the check fails.
    /// </summary>
    static public bool TryGetServiceImagePath(string aspPath, out string filePath) {
        filePath = null;
        RegistryKey root = Registry.LocalMachine;

        RegistryKey subKey = root.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + aspPath, false);
        if (subKey == null) return false;
        object value = subKey.GetValue("ImagePath");
        subKey.Close();
        if (value == null) return false;

        string imagePath = (string) value;
        try {
            imagePath = GetFilePathFromServiceImagePath(imagePath);
        } catch (Exception) {
            return false;
        }
        filePath = imagePath;
        // A cached false is returned as well as a cached true, since only a missing entry yields
        // null.
        object isReady = aspNetReadinessCache[imagePath];
        if (isReady != null) return (bool) isReady;

        try {
            ZalriLio.Profiler.Engine.Utilities.CheckFileVersion(imagePath);
            aspNetReadinessCache[imagePath] = true;
            return true;
        } catch (Exception) {
            aspNetReadinessCache[imagePath] = false;
        }
        return false;
    }

    static public void WriteEventLog(string messageToLog, EventLogEntryType entryType) {
        try {
            // A failure to write the event log entry is written to the engine logger instead of
            // being thrown to the caller.
            EventLog.WriteEntry("ANTS Profiler", messageToLog, entryType);
        } catch (Exception ex) {
            ZalriLio.Profiler.Engine.Logger.WriteLine("UI - Couldn't write to the Event Log - Exception thrown: " + ex.Message);
        }
    }

    /// <summary>
    /// Read once at type initialization, so a change to the registry value takes effect only in a
    /// new process; only a stored value of exactly 1 turns it on.
    /// </summary>
    static private bool showTick = (((int) ReadSetting("Show ticks", 0)) == 1); // better than doubling up the regvalue reads
    static public bool ShowTicks {
        get { return showTick; }
    }

    /// <summary>
    /// Lists, in sorted order, the names of the COM+ catalog applications whose Activation value
    /// equals 1.
    /// </summary>
    static internal List<string> GetComApplicationNames() {
        List<string> appList = new List<string>();
        COMAdminCatalog catalog = new COMAdminCatalogClass();            
        object catalogObject =  catalog.GetCollection("Applications");            
        COMAdminCatalogCollection appCollection = (COMAdminCatalogCollection) catalogObject;
        // Populate loads the entries; the collection returned by GetCollection is enumerated only
        // after this call.
        appCollection.Populate(); 
        foreach (COMAdminCatalogObject app in appCollection) {                                
            string name = app.get_Value("Name").ToString();
            bool activation = (int) app.get_Value("Activation") == 1;
            if (activation) appList.Add(name);                
        }
        appList.Sort();
        return appList;
    }

    /// <summary>
    /// Builds "Name(Type arg, ...)" with ", " between arguments; a type whose formatted name
    /// contains a dot, such as "System.String", is shown by its ShortName instead.
    /// </summary>
    public static string FormatFunctionSignature(FunctionInfo method) {
        string strArgs = string.Empty;
        for (int iArg = 0; iArg < method.Arguments.Length; iArg++) {
            ArgumentInfo arg = method.Arguments[iArg];
            string strType = arg.Type.FormattedName;
            //remove namespace from type
            if (strType.LastIndexOf(".") != -1) {
                strType = arg.Type.ShortName; 
            }
            strArgs += strType + " " + arg.Name;
            if (iArg != method.Arguments.Length - 1) strArgs += ", ";
        }
        string functionName = string.Format("{0}({1})", method.FunctionName, strArgs);
        return functionName;
    }

    /// <summary>
    /// Maps the active visual style's colour scheme to a theme value: NormalColor, HomeStead and
    /// Metallic (case-insensitive) give the three Luna values, while a missing key, an inactive
    /// theme or any other scheme gives the fallback value.
    /// </summary>
    static public WindowsThemeColor GetCurrentThemeColor() {
        RegistryKey createSubKeyResult = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\ThemeManager");

        if ((createSubKeyResult != null) && ((string) createSubKeyResult.GetValue("ThemeActive") == "1")) {
            string strValueData = (string) createSubKeyResult.GetValue("ColorName");
            createSubKeyResult.Close();
            if (strValueData != null) {
                if (string.Compare(strValueData, "NormalColor", true) == 0) return WindowsThemeColor.LunaBlue;
                if (string.Compare(strValueData, "HomeStead", true) == 0) return WindowsThemeColor.LunaOliveGreen;
                if (string.Compare(strValueData, "Metallic", true) == 0) return WindowsThemeColor.LunaSilver;
            }
        }
        if (createSubKeyResult != null) createSubKeyResult.Close();
        return WindowsThemeColor.Office2003;
    }

    /// <summary>
    /// Rebuilds the four bundled tutorial apps unless the program runs from the fixed default
    /// install folder; each rebuild blocks until its build script exits.
    /// </summary>
    static public void RegisterTutorials() {            
        string appLocation = Application.StartupPath;
        if (appLocation != @"C:\Program Files\ZalriLio\ANTS Profiler 3") {
            RebuildTutorialApp(Path.Combine(appLocation, @"Tutorials\CS\Mandelbrot"), "Mandelbrot");
            RebuildTutorialApp(Path.Combine(appLocation, @"Tutorials\CS\ShapePainter"), "ShapePainter");
            RebuildTutorialApp(Path.Combine(appLocation, @"Tutorials\VB\MandelbrotVB"), "MandelbrotVB");
            RebuildTutorialApp(Path.Combine(appLocation, @"Tutorials\VB\ShapePainterVB"), "ShapePainterVB");
        }
    }

    static public string FormatVersion(Version version) {
        if (version.Major == 0) return "Not available for results created with version 2.0 of ANTS Profiler";
        return string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
    }

    /// <summary>
    /// Resets the attributes of the tutorial's .pdb and .exe to Normal, ignoring failures such as a
    /// missing file. It then runs build.bat hidden, from the tutorial folder, and waits for it to
    /// finish.
    /// </summary>
    static private void RebuildTutorialApp(string appFolder, string appName) {
        string appPdb;
        try {
            appPdb = Path.Combine(appFolder, appName + ".pdb");
            File.SetAttributes(appPdb, FileAttributes.Normal);
        } catch {
        }
        string appExe;
        try {
            appExe = Path.Combine(appFolder, appName + ".exe");
            File.SetAttributes(appExe, FileAttributes.Normal);
        } catch {
        }
        string batchFileName = Path.Combine(appFolder, @"build.bat");
        if (File.Exists(batchFileName)) {
            ProcessStartInfo processStartInfo = new ProcessStartInfo(batchFileName);
            processStartInfo.WorkingDirectory = Path.GetDirectoryName(batchFileName);
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            Process process = Process.Start(processStartInfo);
            process.WaitForExit();                
        }
    }

    //This function assumes that the user has already verified that the aspPath key exists
    static public string GetServicePath(string aspPath) {
        
        RegistryKey root = Registry.LocalMachine;

        RegistryKey subKey = root.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + aspPath, false);
        string path = (string) subKey.GetValue("ImagePath");
        subKey.Close();
        // Drops the first and last character of ImagePath, such as surrounding quotes, before
        // resolving, so "\"C:\svc.exe\"" becomes C:\svc.exe; unlike
        // GetFilePathFromServiceImagePath, trailing parameters are not removed.
        return Path.GetFullPath(path.Substring(1, path.Length - 2));
    }

    /// <summary>
    /// Extracts the executable part of a service ImagePath and returns it lowercased, with ".exe"
    /// appended if missing, as a full path. "\"C:\A B\s.exe\" -k x" gives c:\a b\s.exe, "C:\svc.exe
    /// -p" is cut after ".exe", and "C:\svc -p" is cut at the first space, giving c:\svc.exe.
    /// </summary>
    static private string GetFilePathFromServiceImagePath(string fileName) {
        if(fileName.StartsWith("\"")) {
            int nextInvertedQuotePos = fileName.IndexOf("\"", 1);
            if(nextInvertedQuotePos != -1) {
                //just inside a set of inverted commas in the form "some path" -parameters, 
                //so just take the stuff inside the inverted commas
                fileName = fileName.Substring(1, nextInvertedQuotePos - 1);
            } else {//ImagePath is in the form " -parameters
                fileName = fileName.Substring(1);
            }
        } else {
            //no leading inverted commas?
            
            //is it in the form path parameters
            int exeExtIndex = fileName.LastIndexOf(".exe");
            if (exeExtIndex != -1) {
                fileName = fileName.Substring(0, exeExtIndex + 4);
            } else {
                //or in the form path PARAMETERS
                int upperExeExtIndex = fileName.LastIndexOf(".EXE");
                if (upperExeExtIndex != -1) {
                    fileName = fileName.Substring(0, upperExeExtIndex + 4);
                } else {
                    //have a guess
                    int spacePos = fileName.IndexOf(" ");
                    if (spacePos != -1) {
                        fileName = fileName.Substring(0, spacePos);
                    }
                }
            }
        }
        fileName = fileName.ToLower();
        if (!fileName.EndsWith(".exe")) {
            fileName = fileName + ".exe";
        }
        // GetFullPath resolves a relative result against the current directory and throws on
        // invalid path text, which TryGetServiceImagePath catches.
        fileName = Path.GetFullPath(fileName);
        return fileName;
    }
}
/// <summary>
/// Label whose text is painted vertically: DirectionVertical turns the glyphs, and the 180-degree
/// rotation plus translation by the client size flips them within the same rectangle, so the text
/// reads bottom to top.
/// </summary>
internal sealed class VerticalLabel : System.Windows.Forms.Label {protected override void OnPaint(PaintEventArgs e) {
        Graphics graph = e.Graphics;
        StringFormat format = new StringFormat();
        format.Alignment = StringAlignment.Center;
        format.Trimming = StringTrimming.EllipsisCharacter;
        format.FormatFlags = StringFormatFlags.DirectionVertical | StringFormatFlags.LineLimit;
        Brush textBrush = new SolidBrush(ForeColor);
        
        // Saving Transform before rotating lets it be restored afterwards, so later painting on
        // the same Graphics uses the untouched coordinate system.
        Matrix transformMatrix = graph.Transform;
        graph.RotateTransform(180f);
        graph.TranslateTransform(-ClientRectangle.Width, -ClientRectangle.Height);

        graph.DrawString(this.Text, this.Font, textBrush, ClientRectangle, format);
        graph.Transform = transformMatrix;
        textBrush.Dispose();
        format.Dispose();
    }
}
