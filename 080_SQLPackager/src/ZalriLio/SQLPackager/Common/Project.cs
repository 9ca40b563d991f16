/*
 * Holds the settings of one packaging project and persists them as XML. These cover two connection
 * definitions, the database objects with their include flags, the output kind and location, and
 * options for a new database. SaveXML and LoadXML are the single mapping between fields and XML
 * elements; the disk and registry methods wrap them. Setting a connection or the object list
 * stores a copy rather than the caller's instance. IsEqualToProject compares the persisted
 * settings one by one, and Clone round-trips the whole object through serialization.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text;
using ZalriLio.Shared.Utils.IO;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLPackager.Common {
    /// <summary>
    /// Clone serializes this instance, so any new field needs a type that can be serialized.
    /// </summary>
    [Serializable]
    public class Project : ICloneable
    {
        /// <summary>
        /// Persisted as UpgradeExistingDatabase and compared in IsEqualToProject.
        /// </summary>
        bool _UpgradeExistingDatabase = false;
        /// <summary>
        /// Set only by the constructor and the Dirty setter; no other member here changes it, so
        /// callers must mark changes themselves.
        /// </summary>
        private bool _dirty;
        /// <summary>
        /// Static and shared by every project; the Name getter increments it each time it supplies
        /// a default name.
        /// </summary>
        private static int s_nextNewName;
        /// <summary>
        /// Assigning through FileName also overwrites _name with the file part of the path.
        /// </summary>
        private string _filename;
        private string _name;
        /// <summary>
        /// Starts as DotNetExe; LoadXML changes it only for a recognised name or digit.
        /// </summary>
        private PackageType _PackageType;
        private string _dotNetExeName;
        private string _dotNetExeLocation;
        private bool _dotNetExeRun;
        private string _cSharpProjectName;
        private string _cSharpProjectLocation;
        private bool _cSharpProjectOpen;
        private PackageObject _PackageObject;
        private string _PackageInfoNotes;
        private string _PackageInfoDefaultDatabaseName;
        private string _PackageInfoNewDatabaseSize;
        private string _PackageInfoNewDatabaseLocation;
        private string _PackageInfoNewLogLocation;
        private string _PackageInfoNewCollation;
        private string _PackageInfoNewRecoveryMode;
        /// <summary>
        /// Starts at zero; LoadXML writes this field directly rather than through the property.
        /// </summary>
        private int _PackageInfoNewCompatibilityLevel;
        private string _PackageFileName;
        private string _selectedEditor;
        private string _destinationSaveFileName;
        /// <summary>
        /// Both connections start non-null, and their setters cannot make them null because
        /// DeepCopy dereferences its argument.
        /// </summary>
        private ConnectionProperties _ConnectionProperties1;
        private ConnectionProperties _ConnectionProperties2;
        /// <summary>
        /// Starts as an empty collection, so SaveXML and IsEqualToProject can read it on a new
        /// project.
        /// </summary>
        private DatabaseObjects _databaseObjects = new DatabaseObjects();
        private bool _UseCompression = true;

        #region constructors
        /// <summary>
        /// Sets every default a new project has. LoadFromDisk and LoadFromRegistry start from these
        /// defaults, so any element absent from the XML keeps the value set here.
        /// </summary>
        public Project()
        {
            _dirty = false;
            // create a new project
            _name = string.Empty;
            _filename = string.Empty;

            // setup defaults
            _ConnectionProperties1 = new ConnectionProperties();
            // Both connections start at "(local)" with empty credentials; DatabaseName is left at
            // whatever ConnectionProperties itself starts with.
            _ConnectionProperties1.ServerName = "(local)";
            _ConnectionProperties1.UserName = string.Empty;
            _ConnectionProperties1.Password = string.Empty;
            _ConnectionProperties2 = new ConnectionProperties(); 
            _ConnectionProperties2.ServerName = "(local)";
            _ConnectionProperties2.UserName = string.Empty;
            _ConnectionProperties2.Password = string.Empty;


            _UpgradeExistingDatabase = false;

            _PackageObject = PackageObject.Database;
            _PackageType = PackageType.DotNetExe;

            _PackageFileName = "";
            _selectedEditor = "";
            _destinationSaveFileName = "";
            _dotNetExeName = "SQLPackage";
            // Both output locations default to the user's Personal folder.
            _dotNetExeLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            _dotNetExeRun = false;
            _cSharpProjectName = "SQLPackage";
            _cSharpProjectLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            _cSharpProjectOpen = true;

            _UseCompression = true;

            _PackageInfoNotes = String.Empty;
            _PackageInfoDefaultDatabaseName = string.Empty;

            // new database defaults
            _PackageInfoNewDatabaseSize = "10";
            // The percent-delimited values are stored as literal text; nothing in this class
            // expands them.
            _PackageInfoNewDatabaseLocation = "%SQLDATABASEPATH%";
            _PackageInfoNewLogLocation = "%SQLLOGPATH%";
            _PackageInfoNewCollation = string.Empty;
            _PackageInfoNewRecoveryMode = "DEFAULT";
            _PackageInfoNewCompatibilityLevel = 0;
        }
        #endregion // constructors

        #region properties

        public bool Dirty
        {
            get { return _dirty; }
            set { _dirty = value; }
        }

        public PackageObject PackageObject
        {
            get { return _PackageObject; }
            set { _PackageObject = value; }
        }

        public PackageType PackageType
        {
            get { return _PackageType; }
            set { _PackageType = value; }
        }

        public string PackageFileName
        {
            get { return _PackageFileName; }
            set { _PackageFileName = value; }
        }

        public string DotNetExeName
        {
            get { return _dotNetExeName; }
            // Stores the trimmed value, so "  SQLPackage " becomes "SQLPackage". A null value sets
            // the field to null and then throws NullReferenceException; the other trimming setters
            // behave the same way.
            set
            {
                _dotNetExeName = value;
                _dotNetExeName = _dotNetExeName.Trim();
            }
        }

        public string DotNetExeLocation
        {
            get { return _dotNetExeLocation; }
            set
            {
                _dotNetExeLocation = value;
                _dotNetExeLocation = _dotNetExeLocation.Trim();
            }
        }

        public bool DotNetExeRun
        {
            get { return _dotNetExeRun; }
            set { _dotNetExeRun = value; }
        }

        public string CSharpProjectName
        {
            get { return _cSharpProjectName; }
            set
            {
                _cSharpProjectName = value;
                _cSharpProjectName = _cSharpProjectName.Trim();
            }
        }

        public string CSharpProjectLocation
        {
            get { return _cSharpProjectLocation; }
            set
            {
                _cSharpProjectLocation = value;
                _cSharpProjectLocation = _cSharpProjectLocation.Trim();
            }
        }

        public bool CSharpProjectOpen
        {
            get { return _cSharpProjectOpen; }
            set { _cSharpProjectOpen = value; }
        }

        public bool UseCompression
        {
            get { return _UseCompression; }
            set { _UseCompression = value; }
        }

        public string PackageInfoNotes
        {
            get { return _PackageInfoNotes; }
            set { _PackageInfoNotes = value; }
        }

        public string PackageInfoDefaultDatabaseName
        {
            get { return _PackageInfoDefaultDatabaseName; }
            set
            {
                _PackageInfoDefaultDatabaseName = value;
                _PackageInfoDefaultDatabaseName = _PackageInfoDefaultDatabaseName.Trim();
            }
        }

        public string SelectedEditor
        {
            get { return _selectedEditor; }
            set { _selectedEditor = value; }
        }

        public string DestinationSaveFileName
        {
            get { return _destinationSaveFileName; }
            set { _destinationSaveFileName = value; }
        }

        public string PackageInfoNewDatabaseSize
        {
            get { return _PackageInfoNewDatabaseSize; }
            set { _PackageInfoNewDatabaseSize = value; }
        }

        public string PackageInfoNewDatabaseLocation
        {
            get { return _PackageInfoNewDatabaseLocation; }
            set { _PackageInfoNewDatabaseLocation = value; }
        }

        public string PackageInfoNewLogLocation
        {
            get { return _PackageInfoNewLogLocation; }
            set { _PackageInfoNewLogLocation = value; }
        }

        public string PackageInfoNewCollation
        {
            get { return _PackageInfoNewCollation; }
            set { _PackageInfoNewCollation = value; }
        }

        public string PackageInfoNewRecoveryMode
        {
            get { return _PackageInfoNewRecoveryMode; }
            set { _PackageInfoNewRecoveryMode = value; }
        }

        public int PackageInfoNewCompatibilityLevel
        {
            get { return _PackageInfoNewCompatibilityLevel; }
            set { _PackageInfoNewCompatibilityLevel = value; }
        }

        /// <summary>
        /// Gets the name of this Project/
        /// </summary>
        public string Name
        {
            // On first read an empty name is replaced by the NEW_PROJECT_FILE_NAME resource text
            // and kept. Later reads skip the branch and the counter is not incremented again.
            // Because IsEqualToProject reads Name, comparing an unnamed project also assigns this
            // default.
            get
            {
                if (_name.Length == 0)
                {
                    _name = TextResources.GetText(RESOURCES.NEW_PROJECT_FILE_NAME);
                    s_nextNewName++;
                }
                return _name;
            }
        }

        /// <summary>
        /// Gets or sets the FileName of the project.
        /// </summary>
        public string FileName
        {
            get { return _filename; }
            set 
            { 
                // Derives the name from the path, so "projects\Sales.xml" gives "Sales.xml". The
                // extension is kept because Path.GetFileName is used.
                _filename = value; 
                _name = Path.GetFileName(_filename);
                _name = _name.Trim();
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Starts from a default project so that settings missing from the file keep their
        /// defaults. Exceptions from XmlDocument.Load, such as a missing file or malformed XML, are
        /// not caught here.
        /// </summary>
        public static Project LoadFromDisk(string fileName)
        {
            var project = new Project();
            var document = new System.Xml.XmlDocument();
            document.Load(fileName);
            project.LoadXML(document);
            // Runs after LoadXML, so the path actually opened replaces any FileName element stored
            // in the document, and Name follows it.
            project.FileName = fileName;
            return project;
        }

        /// <summary>
        /// Requires _filename to be set first, normally through FileName or LoadFromDisk. The XML
        /// is built in memory, then written to the stream that MirrorFile.Open returns.
        /// </summary>
        public void SaveToDisk()
        {
            
            using (var mirrorFile = new MirrorFile(_filename, Encoding.Unicode))
            {
                System.Xml.XmlDocument XmlProject = new System.Xml.XmlDocument();
                SaveXML(XmlProject);
                XmlProject.Save(mirrorFile.Open());
                mirrorFile.Close(false);
            }
        }

        /// <summary>
        /// Writes one setting as an element with a single value attribute. Null becomes an empty
        /// string and everything else uses ToString, so enums are written by name and booleans as
        /// "True" or "False". LoadXML parses those forms back.
        /// </summary>
        private static void AppendElement(System.Xml.XmlNode parent, string element, object value)
        {
            System.Xml.XmlDocument document = parent.OwnerDocument;
            System.Xml.XmlElement childElem = document.CreateElement(element);
            string strValue = string.Empty;
            if (value != null)
            {
                strValue = value.ToString();
            }
            childElem.SetAttribute("value", strValue);
            parent.AppendChild(childElem);
        }

        /// <summary>
        /// Expects an empty document. It appends a declaration and a Project root, and a document
        /// that already has a root element rejects the second one with an exception.
        /// </summary>
        private void SaveXML(System.Xml.XmlDocument document)
        {
            System.Xml.XmlDeclaration declaration = document.CreateXmlDeclaration("1.0", "UTF-8", null);

            System.Xml.XmlElement root = document.CreateElement("Project");

            document.AppendChild(declaration);
            document.AppendChild(root);

            var objects = document.CreateElement("Objects");
            root.AppendChild(objects);
            var localCopy = (DatabaseObjects)_databaseObjects.Clone();
            // Each object becomes an Object element carrying its name, its type text from
            // GetTextFromObjectType and both include flags. LoadXML reads the same four attributes
            // back.
            foreach (DatabaseObject dbObject in localCopy)
            {
                var objectElement = document.CreateElement("Object");
                objectElement.SetAttribute("Name", dbObject.Name);
                objectElement.SetAttribute("Type", DatabaseObject.GetTextFromObjectType(dbObject.ObjectType));
                objectElement.SetAttribute("PackageSchema", dbObject.IncludeInPackage.ToString());
                objectElement.SetAttribute("PackageData", dbObject.IncludeDataInPackage.ToString());
                objects.AppendChild(objectElement);
            }

            // Server, database, security flag and user are written as plain attributes.
            System.Xml.XmlElement database1 = document.CreateElement("Database1");
            root.AppendChild(database1);
            database1.SetAttribute("Server", _ConnectionProperties1.ServerName);
            database1.SetAttribute("Database", _ConnectionProperties1.DatabaseName);
            database1.SetAttribute("IntegratedSecurity", _ConnectionProperties1.IntegratedSecurity.ToString());
            database1.SetAttribute("User", _ConnectionProperties1.UserName);
            // The password is passed through Utilities.EncryptString and then Base64-encoded; the
            // Database1 and Database2 cases in LoadXML reverse both steps.
            database1.SetAttribute("Password", Convert.ToBase64String(Utilities.EncryptString(_ConnectionProperties1.Password)));          
           
            System.Xml.XmlElement database2 = document.CreateElement("Database2");
            root.AppendChild(database2);
            database2.SetAttribute("Server", _ConnectionProperties2.ServerName);
            database2.SetAttribute("Database", _ConnectionProperties2.DatabaseName);
            database2.SetAttribute("IntegratedSecurity", _ConnectionProperties2.IntegratedSecurity.ToString());
            database2.SetAttribute("User", _ConnectionProperties2.UserName);
            database2.SetAttribute("Password", Convert.ToBase64String(Utilities.EncryptString(_ConnectionProperties2.Password)));
            
            // Each element name here must match a case label in LoadXML exactly. PackageFileName
            // is stored as PackagerPackageScriptFileName and PackageObject as PackagedObject.
            AppendElement(root, "UseCompression", UseCompression);
            AppendElement(root, "CSharpProjectLocation", CSharpProjectLocation);
            AppendElement(root, "CSharpProjectName", CSharpProjectName);
            AppendElement(root, "CSharpProjectOpen", CSharpProjectOpen);
            AppendElement(root, "DotNetExeLocation", DotNetExeLocation);
            AppendElement(root, "DotNetExeName", DotNetExeName);
            AppendElement(root, "DotNetExeRun", DotNetExeRun);
            // FileName is saved too. LoadFromDisk overrides it with the real path, while
            // LoadFromRegistry keeps the stored one.
            AppendElement(root, "FileName", FileName);
            AppendElement(root, "PackageInfoDefaultDatabaseName", PackageInfoDefaultDatabaseName);
            AppendElement(root, "PackageInfoNotes", PackageInfoNotes);
            AppendElement(root, "PackageType", PackageType);
            AppendElement(root, "UpgradeExistingDatabase", UpgradeExistingDatabase);
            AppendElement(root, "PackageInfoNewDatabaseSize", PackageInfoNewDatabaseSize);
            AppendElement(root, "PackageInfoNewDatabaseLocation", PackageInfoNewDatabaseLocation);
            AppendElement(root, "PackageInfoNewLogLocation", PackageInfoNewLogLocation);
            AppendElement(root, "PackageInfoNewCollation", PackageInfoNewCollation);
            AppendElement(root, "PackageInfoNewRecoveryMode", PackageInfoNewRecoveryMode);
            AppendElement(root, "PackageInfoNewCompatibilityLevel", PackageInfoNewCompatibilityLevel);
            AppendElement(root, "PackagerPackageScriptFileName", PackageFileName);
            AppendElement(root, "PackagedObject", PackageObject);
            AppendElement(root, "SelectedEditor", SelectedEditor);
            AppendElement(root, "DestinationSaveFileName", DestinationSaveFileName);
        }

        
        /// <summary>
        /// Walks the root's children and sets the matching property for each recognised element
        /// name. Unknown names and non-element nodes are skipped. An exception while handling one
        /// element is swallowed, so the remaining elements still load and the failed setting keeps
        /// its earlier value, usually a constructor default.
        /// </summary>
        private void LoadXML(System.Xml.XmlDocument document)
        {
            System.Xml.XmlElement projectElement = document.DocumentElement;
            // A document with no root element has a null DocumentElement, so this line throws
            // outside the per-element try.
            foreach (System.Xml.XmlNode element in projectElement.ChildNodes)
            {
                System.Xml.XmlElement xmlElement = element as System.Xml.XmlElement;
                if (xmlElement != null)
                {
                    try
                    {
                        switch (xmlElement.Name)
                        {
                            case "DestinationSaveFileName":
                                DestinationSaveFileName = xmlElement.GetAttribute("value");
                                break;
                            case "SelectedEditor":
                                SelectedEditor = xmlElement.GetAttribute("value");
                                break;
                            case "PackagedObject":
                                string packageObject = xmlElement.GetAttribute("value");
                                // Accepts the enum name written by SaveXML, compared exactly, or a
                                // trimmed digit from 0 to 2. " 1 " gives DatabaseUpgrade, but "
                                // Script" matches neither test and falls back to Database.
                                if (packageObject == PackageObject.Database.ToString() || packageObject.Trim() == "0")
                                {
                                    PackageObject = PackageObject.Database;
                                }
                                else if (packageObject == PackageObject.DatabaseUpgrade.ToString() || packageObject.Trim() == "1")
                                {
                                    PackageObject = PackageObject.DatabaseUpgrade;
                                }
                                else if (packageObject == PackageObject.Script.ToString() || packageObject.Trim() == "2")
                                {
                                    PackageObject = PackageObject.Script;
                                }
                                else
                                {
                                    PackageObject = PackageObject.Database;
                                }
                                break;
                            case "PackagerPackageScriptFileName":
                                PackageFileName = xmlElement.GetAttribute("value");
                                break;
                            case "UseCompression":
                                // A value bool.Parse rejects, such as "yes" or an empty string,
                                // resets compression to true instead of leaving the previous
                                // value.
                                try
                                {
                                    UseCompression = bool.Parse(xmlElement.GetAttribute("value"));
                                }
                                catch (Exception)
                                {
                                    UseCompression = true;
                                }
                                break;
                            case "CSharpProjectLocation":
                                CSharpProjectLocation = xmlElement.GetAttribute("value");
                                break;
                            case "CSharpProjectName":
                                CSharpProjectName = xmlElement.GetAttribute("value");
                                break;
                            case "CSharpProjectOpen":
                                // Convert.ToBoolean accepts "True" or "False" in any letter case;
                                // other text throws FormatException, which the outer catch
                                // absorbs, leaving the previous value.
                                CSharpProjectOpen = Convert.ToBoolean(xmlElement.GetAttribute("value"));
                                break;
                            case "DotNetExeLocation":
                                DotNetExeLocation = xmlElement.GetAttribute("value");
                                break;
                            case "DotNetExeName":
                                DotNetExeName = xmlElement.GetAttribute("value");
                                break;
                            case "DotNetExeRun":
                                DotNetExeRun = Convert.ToBoolean(xmlElement.GetAttribute("value"));
                                break;
                            case "FileName":
                                // Sets FileName, and with it Name, from the stored path.
                                FileName = xmlElement.GetAttribute("value");
                                break;
                            case "PackageInfoDefaultDatabaseName":
                                PackageInfoDefaultDatabaseName = xmlElement.GetAttribute("value");
                                break;
                            case "PackageInfoNotes":
                                PackageInfoNotes = xmlElement.GetAttribute("value");
                                break;
                            case "PackageInfoNewDatabaseSize":
                                PackageInfoNewDatabaseSize = xmlElement.GetAttribute("value");
                                break;
                            case "PackageInfoNewDatabaseLocation":
                                PackageInfoNewDatabaseLocation = xmlElement.GetAttribute("value");
                                break;
                            case "PackageInfoNewLogLocation":
                                PackageInfoNewLogLocation = xmlElement.GetAttribute("value");
                                break;
                            case "PackageInfoNewCollation":
                                PackageInfoNewCollation = xmlElement.GetAttribute("value");
                                break;
                            case "PackageInfoNewRecoveryMode":
                                PackageInfoNewRecoveryMode = xmlElement.GetAttribute("value");
                                break;
                            case "PackageInfoNewCompatibilityLevel":
                                // A non-numeric value makes Convert.ToInt32 throw, so the previous
                                // level stays.
                                _PackageInfoNewCompatibilityLevel = Convert.ToInt32(xmlElement.GetAttribute("value"));
                                break;
                            case "PackageType":
                                string packageType = xmlElement.GetAttribute("value");
                                // Uses the same name-or-digit scheme as PackagedObject with digits
                                // 0 to 3. An unrecognised value here leaves PackageType unchanged
                                // rather than falling back.
                                if (packageType == PackageType.CSharpProject.ToString() || packageType.Trim() == "0")
                                {
                                    PackageType = PackageType.CSharpProject;
                                }
                                else if (packageType == PackageType.DotNetExe.ToString() || packageType.Trim() == "1")
                                {
                                    PackageType = PackageType.DotNetExe;
                                }
                                else if (packageType == PackageType.LaunchInEditor.ToString() || packageType.Trim() == "2")
                                {
                                    PackageType = PackageType.LaunchInEditor;
                                }
                                else if (packageType == PackageType.SaveToFile.ToString() || packageType.Trim() == "3")
                                {
                                    PackageType = PackageType.SaveToFile;
                                }
                                break;
                            case "UpgradeExistingDatabase":
                                UpgradeExistingDatabase = Convert.ToBoolean(xmlElement.GetAttribute("value"));
                                break;
                            case "Objects":
                                // Builds a fresh list and assigns it only after the loop, through
                                // the setter that stores a clone. If any Object element holds an
                                // invalid flag, the exception skips the assignment, and the
                                // previous list stays whole rather than partly replaced.
                                var toLoad = new DatabaseObjects();
                                foreach (System.Xml.XmlNode node in xmlElement.ChildNodes)
                                {
                                    System.Xml.XmlElement childElement = node as System.Xml.XmlElement;
                                    if (childElement != null)
                                    {
                                        var dbObject = new DatabaseObject();
                                        dbObject.Name = childElement.GetAttribute("Name");
                                        dbObject.ObjectType = DatabaseObject.GetObjectTypeFromText(childElement.GetAttribute("Type"));
                                        var packageSchema = childElement.GetAttribute("PackageSchema");
                                        dbObject.IncludeInPackage = Convert.ToBoolean(packageSchema);
                                        dbObject.IncludeDataInPackage = Convert.ToBoolean(childElement.GetAttribute("PackageData"));

                                        // Objects are added in document order; duplicates are not
                                        // filtered here.
                                        toLoad.Add(dbObject);
                                    }
                                }
                                DatabaseObjects = toLoad;
                                break;
                            case "Database1":
                                // Fills the existing connection object in place through the
                                // getter, not the copying setter. Values assigned before a failing
                                // step stay, so a bad IntegratedSecurity leaves Server and
                                // Database updated but User and Password as before.
                                ConnectionProperties1.ServerName = xmlElement.GetAttribute("Server");
                                ConnectionProperties1.DatabaseName = xmlElement.GetAttribute("Database");
                                ConnectionProperties1.IntegratedSecurity = Convert.ToBoolean(xmlElement.GetAttribute("IntegratedSecurity"));
                                ConnectionProperties1.UserName = xmlElement.GetAttribute("User");
                                ConnectionProperties1.Password = Utilities.DecryptString(Convert.FromBase64String(xmlElement.GetAttribute("Password")));
                                break;
                            case "Database2":
                                ConnectionProperties2.ServerName = xmlElement.GetAttribute("Server");
                                ConnectionProperties2.DatabaseName = xmlElement.GetAttribute("Database");
                                ConnectionProperties2.IntegratedSecurity = Convert.ToBoolean(xmlElement.GetAttribute("IntegratedSecurity"));
                                ConnectionProperties2.UserName = xmlElement.GetAttribute("User");
                                ConnectionProperties2.Password = Utilities.DecryptString(Convert.FromBase64String(xmlElement.GetAttribute("Password")));
                                break;
                            default:
                                break;
                        }
                    }
                    catch
                    {
                        // don't do anything, just catch and swallow any 
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns false for null or at the first setting that differs, checking in a fixed order;
        /// otherwise it returns true. Passwords are compared in plain text. Dirty and the static
        /// counter are not compared.
        /// </summary>
        public bool IsEqualToProject(Project project)
        {
            if (null == project)
            {
                return false;
            }

            // Whether two object lists count as equal is decided entirely by
            // DatabaseObjects.AreEquivalent.
            if (!DatabaseObjects.AreEquivalent(project.DatabaseObjects, DatabaseObjects))
            {
                return false;
            }
            else if (!ConnectionPropertiesAreEqual(project.ConnectionProperties1, this.ConnectionProperties1))
            {
                return false;
            }
            else if (!ConnectionPropertiesAreEqual(project.ConnectionProperties2, this.ConnectionProperties2))
            {
                return false;
            }
            else if (project.UpgradeExistingDatabase != this.UpgradeExistingDatabase)
            {
                return false;
            }
            else if (project.CSharpProjectLocation != this.CSharpProjectLocation)
            {
                return false;
            }
            else if (project.CSharpProjectName != this.CSharpProjectName)
            {
                return false;
            }
            else if (project.CSharpProjectOpen != this.CSharpProjectOpen)
            {
                return false;
            }
            else if (project.DotNetExeLocation != this.DotNetExeLocation)
            {
                return false;
            }
            else if (project.DotNetExeName != this.DotNetExeName)
            {
                return false;
            }
            else if (project.DotNetExeRun != this.DotNetExeRun)
            {
                return false;
            }
            else if (project.FileName != this.FileName)
            {
                return false;
            }
            else if (project.Name != this.Name)
            {
                return false;
            }

            else if (project.PackageInfoDefaultDatabaseName != this.PackageInfoDefaultDatabaseName)
            {
                return false;
            }
            else if (project.PackageInfoNotes != this.PackageInfoNotes)
            {
                return false;
            }
            else if (project.PackageType != this.PackageType)
            {
                return false;
            }
            else if (project.PackageFileName != this.PackageFileName)
            {
                return false;
            }
            else if (project.SelectedEditor != this.SelectedEditor)
            {
                return false;
            }
            else if (project.DestinationSaveFileName != this.DestinationSaveFileName)
            {
                return false;
            }
            else if (project.UseCompression != this.UseCompression)
            {
                return false;
            }
            else if (project.PackageObject != this.PackageObject)
            {
                return false;
            }
            else if (project.PackageInfoNewDatabaseSize != this.PackageInfoNewDatabaseSize)
            {
                return false;
            }
            else if (project.PackageInfoNewDatabaseLocation != this.PackageInfoNewDatabaseLocation)
            {
                return false;
            }
            else if (project.PackageInfoNewLogLocation != this.PackageInfoNewLogLocation)
            {
                return false;
            }
            else if (project.PackageInfoNewCollation != this.PackageInfoNewCollation)
            {
                return false;
            }
            else if (project.PackageInfoNewRecoveryMode != this.PackageInfoNewRecoveryMode)
            {
                return false;
            }
            else if (project.PackageInfoNewCompatibilityLevel != this.PackageInfoNewCompatibilityLevel)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion

        #region registry settings
        /// <summary>
        /// Code access security LinkDemand: the immediate caller must carry the strong name whose
        /// public key is given here.
        /// </summary>
        [System.Security.Permissions.StrongNameIdentityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
        public static Project LoadFromRegistry(string subkey)
        {
            Project project = new Project();

            try
            {
                // Reads the XML that PersistToRegistry stored under the "Last project" entry.
                string oldFormatXml = (string)Utilities.GetRegistryEntry("Last project");
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(oldFormatXml);
                project.LoadXML(doc);
            }
            catch
            {
                // Any exception outside LoadXML's own per-element handling, such as a failed read
                // or malformed XML, yields a fresh default project instead of a partly filled one.
                project = new Project();
            }

            return project;
        }


        [System.Security.Permissions.StrongNameIdentityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
        public void PersistToRegistry(string subkey)
        {
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                SaveXML(doc);
                Utilities.SetRegistryEntry("Last project", doc.InnerXml);
            }
            catch 
            {}
        }
        #endregion

        #region Private utility functions

        // make a copy of connection properties so that changes in one
        // connection properties object do not propogate back to this one
        private static ConnectionProperties DeepCopy(ConnectionProperties connectionProperties)
        {
            // Copies the five fields that SaveXML and ConnectionPropertiesAreEqual use. A null
            // argument throws NullReferenceException, so the connection setters reject null.
            ConnectionProperties copy = new ConnectionProperties();
            copy.ServerName = connectionProperties.ServerName;
            copy.DatabaseName = connectionProperties.DatabaseName;
            copy.UserName = connectionProperties.UserName;
            copy.Password = connectionProperties.Password;
            copy.IntegratedSecurity = connectionProperties.IntegratedSecurity;

            return copy;
        }


        /// <summary>
        /// Two nulls count as equal and a single null as different. Otherwise all five fields must
        /// match, with strings compared ordinally and case-sensitively, so "(local)" and "(LOCAL)"
        /// differ.
        /// </summary>
        private static bool ConnectionPropertiesAreEqual(ConnectionProperties p1, ConnectionProperties p2)
        {
            if ((null == p1) && (null == p2))
            {
                return true;
            }
            else if ((null == p1) || (null == p2))
            {
                return false;
            }
            else if (p1.DatabaseName != p2.DatabaseName)
            {
                return false;
            }
            else if (p1.IntegratedSecurity != p2.IntegratedSecurity)
            {
                return false;
            }
            else if (p1.Password != p2.Password)
            {
                return false;
            }
            else if (p1.ServerName != p2.ServerName)
            {
                return false;
            }
            else if (p1.UserName != p2.UserName)
            {
                return false;
            }
            else
            {
                return true;
            }

        }
        #endregion

        #region misc members

        public bool UpgradeExistingDatabase
        {
            get { return _UpgradeExistingDatabase; }
            set { _UpgradeExistingDatabase = value; }
        }

        public ConnectionProperties ConnectionProperties1
        {
            get { return _ConnectionProperties1; }
            set
            {
                // Later edits to the caller's object do not reach the project. The getter,
                // however, returns the stored instance itself, which LoadXML uses to fill it in
                // place.
                _ConnectionProperties1 = DeepCopy(value);
            }
        }

        public ConnectionProperties ConnectionProperties2
        {
            get { return _ConnectionProperties2; }
            set
            {
                _ConnectionProperties2 = DeepCopy(value);
            }
        }

        public DatabaseObjects DatabaseObjects
        {
            get { return _databaseObjects; }
            set
            {
                // Stores the result of value.Clone(); a null value throws NullReferenceException.
                DatabaseObjects clonedObjs = (DatabaseObjects)value.Clone();
                _databaseObjects = clonedObjs;
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Builds a new project by serializing this instance with Utilities.SerializeObject and
        /// rebuilding it with DeserializeObject. The connection objects and the object list are
        /// recreated as part of that round trip.
        /// </summary>
        public object Clone()
        {
            return Utilities.DeserializeObject(Utilities.SerializeObject(this));
        }

        #endregion

    }
}
