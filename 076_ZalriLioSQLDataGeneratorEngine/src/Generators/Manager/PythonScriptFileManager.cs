using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using log4net;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Manager
{
    /// <summary>
    /// Reads and maintains the python scripts in the file system
    /// </summary>
    internal class PythonScriptFileManager
    {
        private static readonly ILog s_Log = LogManager.GetLogger("PythonScriptFileManager");
        private const string c_ScriptExtension = ".py";
        private readonly string m_SampleScriptsPath;

        /// <summary>
        /// Constructs the python file manager UserScriptsPath is the same as scriptsPath
        /// </summary>
        /// <param name="location">scriptsPath</param>
        public PythonScriptFileManager(string location) : this(location, location) { }

        /// <summary>
        /// Constructs the python file manager
        /// </summary>
        /// <param name="location">path of the scripts dir, relative witth respect to the SDG AppData dir</param>
        public PythonScriptFileManager(string location, string userLocation)
        {
            // our sample scripts are always found with the executeable
            m_SampleScriptsPath = Path.Combine(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Generators"), location);

            // user's scripts are found in their app data
            UserScriptsPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"ZalriLio\SQL Data Generator"), userLocation ?? location);
        }

        public string ScriptExtension
        {
            get { return c_ScriptExtension; }
        }

        public string UserScriptsPath { get; }

        public bool IsUserScriptsPath(string path)
        {
            // Both paths are made full and stripped of trailing backslashes, and case is ignored,
            // so "X\" and "x" match.
            return string.Compare(Path.GetFullPath(path).TrimEnd('\\'),
                                  Path.GetFullPath(UserScriptsPath).TrimEnd('\\'),
                                  StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// The comparison is an exact string match on the parent folder, so a relative path or a
        /// path that differs only by case is not treated as a sample.
        /// </summary>
        public bool IsSampleScript(string path)
        {
            try
            {
                path = Path.GetDirectoryName(path);
                if (path == m_SampleScriptsPath)
                    return true;
            } catch (Exception ex)
            {
                s_Log.Error(ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns the list of scripts name that are present in the file system
        /// the key is script name and value is the absolute file path
        /// </summary>
        public Dictionary<string, string> GetScriptFileList()
        {
            var ret = new Dictionary<string, string>();
            if (Directory.Exists(m_SampleScriptsPath))
            {
                try
                {
                    foreach (var file in new DirectoryInfo(m_SampleScriptsPath).GetFiles())
                    {
                        // The match is case-sensitive, so ".PY" files are left out. Removing three
                        // characters drops ".py" to form the key.
                        if (file.Name.EndsWith(c_ScriptExtension))
                        {
                            ret[file.Name.Remove(file.Name.Length - 3)] = file.FullName;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not find sample python scripts.");
                    s_Log.Error(ex);
                }
            }

            if (!Directory.Exists(UserScriptsPath))
            {
                try
                {
                    Directory.CreateDirectory(UserScriptsPath);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not create user's python script directory.");
                    s_Log.Error(ex);
                }

            }
            try
            {
                // User scripts are read after samples, so a user script with the same name
                // replaces the sample in the result.
                foreach (var file in new DirectoryInfo(UserScriptsPath).GetFiles())
                {
                    if (file.Name.EndsWith(c_ScriptExtension))
                    {
                        ret[file.Name.Remove(file.Name.Length - 3)] = file.FullName;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not find user's python scripts.");
                s_Log.Error(ex);
            }

            return ret;
        }

        /// <summary>
        /// Loads the python script given the path
        /// </summary>
        /// <param name="path">path to the script</param>
        /// <returns>the script text or empty if anything goes wrong</returns>
        public string LoadScript(string path)
        {
            // On failure the caller gets an empty string, the same as for an empty file.
            var script = string.Empty;
            try
            {
                script = File.ReadAllText(path);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not open script.");
                s_Log.Error(ex);
            }
            return script;
        }

        /// <summary>
        /// Creates a new empty script in the user's app data
        /// </summary>
        /// <param name="name">name of the script</param>
        /// <param name="path">path of the script file</param>
        /// <returns>true if the script file was created</returns>
        public bool CreateScript(ref string name, out string path)
        {
            // remove the .py extension
            if (name.EndsWith(c_ScriptExtension, true, null))
                name = name.Remove(name.Length - 3);

            path = UserScriptsPath + Path.DirectorySeparatorChar + name + c_ScriptExtension;
            if (name == string.Empty)
            {
                MessageBox.Show("Cannot create script with no name.");
                return false;
            }
            if (File.Exists(path))
            {
                MessageBox.Show("Script with that name already exists.");
                return false;
            }

            try
            {
                using (var file = File.Create(path))
                {
                    using (var stream = new StreamWriter(file))
                    {
                        stream.Write(string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not create script file.");
                s_Log.Error(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// fileName is given without an extension. If the user declines to replace an existing
        /// file, nothing is written and the caller is not told.
        /// </summary>
        public void SaveScript(string fileName, string script)
        {
            string newFilePath = BuildFilePath(fileName);
            if (File.Exists(newFilePath))
            {
                if (MessageBox.Show(string.Format("{0} already exists.\nDo you want to replace it?", fileName),
                        "Confirm Save as", MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    return;
                }
            }
            try
            {
                File.WriteAllText(newFilePath, script);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to save script.");
                s_Log.Error(ex);
            }
        }

        /// <summary>
        /// Deleting a missing file counts as success.
        /// </summary>
        public bool DeleteScript(string path)
        {
            if (IsSampleScript(path))
            {
                MessageBox.Show("Cannot delete sample scripts.");
                return false;
            }

            try
            {
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to delete script.");
                s_Log.Error(ex);
                return false;
            }
            return true;
        }

        private string BuildFilePath(string fileName)
        {
            return string.Format("{0}{1}{2}{3}", UserScriptsPath, Path.DirectorySeparatorChar, fileName, c_ScriptExtension);
        }
    }
}
