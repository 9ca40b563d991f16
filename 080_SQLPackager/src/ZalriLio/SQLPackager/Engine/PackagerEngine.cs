/*
 * Turns a schema and a data execution block, or a source file, into a package: either a compiled
 * executable with store DLLs, or a Visual Studio solution with one project per store. Package sets
 * the name and date properties, sizes a progress tracker, and has a ResourceBatchWriter built on
 * this engine write blocks 0 and 1. SetStoreIndex sets the shared store number, name and working
 * folder that the build steps read, so it must come before a store's files are created or built.
 * RegisterFiles builds each store at once, except store 1, whose files wait until Package knows
 * the store count.
 */
using System;
using System.Collections;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using Microsoft.CSharp;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.IO;
using ZalriLio.SQLPackager.Common;
namespace ZalriLio.SQLPackager.Engine
{
    [LicenseProvider(typeof(ProductLicenseProvider))]
    public sealed partial class PackagerEngine : ICancellable, IDisposable
    {
        #region Fields
        /// <summary>
        /// Keys of the _properties table, which CreatePropertiesResourceFile writes out as the
        /// PackageProperties resource; Init and Package set the compression, name and creation date
        /// keys.
        /// </summary>
        public const string PROPERTY_PACKAGESCHEMABATCHCOUNT = "PACKAGE_SCHEMA_BATCH_COUNT";
        public const string PROPERTY_PACKAGENAME = "PACKAGE_NAME";
        public const string PROPERTY_PACKAGECREATIONDATE = "PACKAGE_CREATION_DATE";
        public const string PROPERTY_PACKAGEEXEDLLCOUNT = "PACKAGE_EXE_DLL_COUNT";
        public const string PROPERTY_PACKAGEBATCHCOUNT = "PACKAGE_BATCH_COUNT";
        public const string PROPERTY_PACKAGEWITHCOMPRESSION = "PACKAGE_WITH_COMPRESSION";

        /// <summary>
        /// Set by ValidateLicense on a helper thread or by the parameterless constructor, and
        /// released by Dispose.
        /// </summary>
        private License license = null;

        private readonly string _templateFolder;
        private readonly string _output;
        private readonly string _packageName;
        /// <summary>
        /// _workingFolder, _fileNb and _fileName describe the current store and are only set
        /// together, by SetStoreIndex.
        /// </summary>
        private string _workingFolder;
        private int _fileNb;
        private string _fileName;
        /// <summary>
        /// Schema and data blocks. The source-file constructor leaves both null, and Package uses
        /// that to choose how it sizes the progress tracker.
        /// </summary>
        private readonly ExecutionBlock _orchestratorExec;
        private readonly ExecutionBlock _orchestratorData;
        private readonly OutputType _outputType;
        /// <summary>
        /// Maps string keys to string values. The resource writers cast both to string, so a
        /// non-string value makes the properties file fail.
        /// </summary>
        private Hashtable _properties;
        private TemporaryFileManager _tempfiles;
        private string _projectSubFile;
        private ResourceManager _resourceManager;
        /// <summary>
        /// ProjectIdentity entries for GenerateSolutionFile, with the main project kept at index 0.
        /// </summary>
        private ArrayList _projects;
        /// <summary>
        /// Files registered for store 1, held back until Package knows whether that store becomes
        /// the main package or stays a separate one.
        /// </summary>
        private ArrayList _intermediateResources;
        /// <summary>
        /// System temp path, used as the working folder for every store when the output is an
        /// executable.
        /// </summary>
        private string _buildingDir;
        /// <summary>
        /// Only Init sets this, so Package rejects an engine made with the parameterless
        /// constructor.
        /// </summary>
        private bool _initialized;
        private readonly string _sourceFilename;
        private bool _isCancelled;
        #endregion

        #region Methods
        /// <summary>
        /// Validates the license only; no folders, blocks or property table are set up.
        /// </summary>
        public PackagerEngine()
        {
            license = LicenseManager.Validate(typeof(PackagerEngine), this);
        }

        /// <summary>
        /// Same as the full block constructor, with compression turned off.
        /// </summary>
        public PackagerEngine(String templateFolder, String packageFolder, String packageName,
                              ExecutionBlock executionBlockSchema, ExecutionBlock executionBlockData,
                              OutputType outputType)
            : this(templateFolder, packageFolder, packageName, executionBlockSchema, executionBlockData, outputType,
                   false)
        {
        }

        /// <summary>
        /// Takes object so it fits ParameterizedThreadStart; the argument must be a PackagerEngine
        /// or the cast throws.
        /// </summary>
        internal static void ValidateLicense(object n)
        {
            PackagerEngine obj = (PackagerEngine)n;
            obj.license = LicenseManager.Validate(typeof(PackagerEngine), n);
        }

        /// <summary>
        /// Source-file form: no execution blocks are kept, and Package sizes progress from the
        /// length of this file instead.
        /// </summary>
        public PackagerEngine(String templateFolder, String packageFolder, String packageName,
                              String sourceFilename,
                              OutputType outputType, bool compress)
        {
            _templateFolder = templateFolder;
            _output = packageFolder;
            _packageName = packageName;
            _sourceFilename = sourceFilename;
            _outputType = outputType;

            Init(compress);
        }

        public PackagerEngine(String templateFolder, String packageFolder, String packageName,
                              ExecutionBlock executionBlockSchema, ExecutionBlock executionBlockData,
                              OutputType outputType, bool compress)
        {
            _templateFolder = templateFolder;
            _output = packageFolder;
            _packageName = packageName;
            _orchestratorExec = executionBlockSchema;
            _orchestratorData = executionBlockData;
            _outputType = outputType;

            Init(compress);
        }

        /// <summary>
        /// Shared setup for both full constructors. It throws PackagerException unless the template
        /// folder holds exactly one .csproj file.
        /// </summary>
        private void Init(bool compress)
        {
            _properties = new Hashtable();
            // The property table must exist before this call. The flag is stored as text, which
            // UsesCompression reads back.
            AddProperty(PROPERTY_PACKAGEWITHCOMPRESSION, compress.ToString());
            
            _tempfiles = new TemporaryFileManager("PE");
            _isCancelled = false;

            _status = null;

            _projects = new ArrayList();
            _intermediateResources = new ArrayList();
            _initialized = true;

            // Validation runs on a new single-threaded-apartment thread, and Join blocks until it
            // ends, so license is set before setup goes on.
            Thread t = new Thread(new ParameterizedThreadStart(PackagerEngine.ValidateLicense));
            t.SetApartmentState(ApartmentState.STA);
            t.Start(this);
            t.Join();


            string[] projectFiles = Directory.GetFiles(_templateFolder, "*.csproj");

            // Zero and several project files give different messages. Exactly one is required
            // because both the project build and the reference lookup read it by the name kept
            // here.
            if (projectFiles.Length != 1)
            {
                if (projectFiles.Length == 0)
                    throw new PackagerException(TextResources.GetText(Common.RESOURCES.EXCEPTION_NO_PROJECT_TEMPLATE_FILE));
                throw new PackagerException(TextResources.GetText(Common.RESOURCES.EXCEPTION_MORE_THAN_ONE_PROJECT_FILE));
            }

            _projectSubFile = Path.GetFileName(projectFiles[0]);
            _buildingDir = Path.GetTempPath();
            // Embedded resources read by name, such as the CSharpDLLProjectFile template used for
            // the projects of stores other than 0.
            _resourceManager = new ResourceManager("ZalriLio.SQLPackager.Engine.PackagerEngine", GetType().Assembly);
        }

        public StatusEventHandler Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// Compares without case because Init stores bool.ToString(), which gives "True" or
        /// "False"; a missing or non-string value counts as false.
        /// </summary>
        internal bool UsesCompression
        {
            get
            {
                string property = _properties[PROPERTY_PACKAGEWITHCOMPRESSION] as string;
                return ((property != null) && (property.ToLower() == "true"));
            }
        }

        internal OutputType OutputType
        {
            get { return _outputType; }
        }

        /// <summary>
        /// Returns the package folder given to the constructor, which differs from the per-store
        /// folder that GetOutputFolder returns.
        /// </summary>
        internal String WorkingDirectory
        {
            get { return _output; }
        }

        internal String GetOutputFolder()
        {
            return _workingFolder;
        }

        internal String GetStoreName()
        {
            return _fileName;
        }

        internal Int32 FileNumber
        {
            get { return _fileNb; }
        }

        /// <summary>
        /// Sets the store's number, name and working folder. For package "Demo", index 0 gives
        /// "Demo", index 2 gives "DemoStore2", and a negative index gives an empty name and an
        /// empty folder.
        /// </summary>
        internal void SetStoreIndex(Int32 value)
        {
            _fileNb = value;
            if (_fileNb == 0)
                _fileName = _packageName;
            else if (_fileNb > 0)
                _fileName = _packageName + "Store" + Convert.ToString(_fileNb);
            else
                _fileName = string.Empty;

            if (_fileNb >= 0)
            {
                // Project output gives each store its own folder under the output folder, with an
                // SQL subfolder, and creates both if missing. Executable output builds every store
                // in the temp path, and any other output type leaves the folder unchanged.
                if (_outputType == OutputType.Project)
                {
                    _workingFolder = Path.Combine(_output, _fileName);
                    if (!Directory.Exists(_workingFolder))
                        Directory.CreateDirectory(_workingFolder);
                    if (!Directory.Exists(Path.Combine(_workingFolder, "SQL")))
                        Directory.CreateDirectory(Path.Combine(_workingFolder, "SQL"));
                }
                else if (_outputType == OutputType.Executable)
                    _workingFolder = _buildingDir;
            }
            else
                _workingFolder = String.Empty;
        }

        /// <summary>
        /// Each call gets a new temp file name from the current manager, which DisposeTempDir
        /// replaces after an executable build.
        /// </summary>
        internal string CreateTempFile()
        {
            return _tempfiles.GetNewTempFile();
        }

        void DisposeTempDir()
        {
            _tempfiles.Dispose();
            // A fresh manager lets the engine be reused for another package.
            _tempfiles = new TemporaryFileManager("PE");
        }

        /// <summary>
        /// Passes each listed file to the temp manager's DeleteFile; a null list is ignored.
        /// </summary>
        private void DisposeTempFiles(ArrayList fileList)
        {
            if (fileList != null)
                foreach (string file in fileList)
                    _tempfiles.DeleteFile(file);
        }

        public void AddProperty(String name, String content)
        {
            // A property added again replaces the earlier value, so an engine reused for another
            // package can add its name, creation date and batch counts again.
            _properties[name] = content;
        }

        /// <summary>
        /// Any exception is swallowed. If loading or the options call fails, neither property is
        /// added; if only the full-text value fails, the options entry remains.
        /// </summary>
        public void AddProperty(DatabaseLayout layout)
        {
            try
            {
                layout.LoadDatabaseInfo();

                AddProperty("PACKAGE_NEW_DBOPTIONS", layout.GetDatabaseOptions().ToString());
                AddProperty("PACKAGE_NEW_FULLTEXT", layout._HasFullTextSearchInternal.ToString());
            }
            catch
            {
                // should never fail
                // if it does then don't write the schema-saving data to the properties
            }
        }

        StatusEventHandler _status;

        /// <summary>
        /// Raises Status only when a handler is set, with the engine as sender.
        /// </summary>
        private void Status_ExecuteEvent(StatusEventArgs e)
        {
            if (_status != null)
                _status(this, e);
        }

        /// <summary>
        /// Only sets the flag. BlockBatchReader checks it before each batch and throws
        /// OperationCancelledException, so reading stops at the next batch.
        /// </summary>
        public void CancelOperation()
        {
            _isCancelled = true;
        }

        public Boolean IsCancelled
        {
            get { return _isCancelled; }
        }

        #region Methods - Utils
        /// <summary>
        /// Copies a template code file into the working folder with each placeholder replaced, so
        /// the generated code looks up resources under the names the build steps embed. Read and
        /// write failures are rethrown as PackagerException with the path.
        /// </summary>
        private void CreateCodeFile(String from, String to, OutputType subPath)
        {
            String fileContent;

            String fullFromPath = Path.Combine(_templateFolder, from);
            try
            {
                using (StreamReader r = new StreamReader(fullFromPath))
                    fileContent = r.ReadToEnd();
            }
            catch (Exception e)
            {
                throw new PackagerException(
                    TextResources.GetFormattedText(Common.RESOURCES.EXCEPTION_UNABLE_TO_OPEN_CODE_FILE, fullFromPath), e);
            }

            fileContent = fileContent.Replace("__TEMPLATE_PROJECTNAME__", _packageName);
            fileContent = fileContent.Replace("__TEMPLATE_RESFILECOUNT__", "FileCount");
            fileContent = fileContent.Replace("__TEMPLATE_RESBATCHCOUNT__", "BatchCount");
            fileContent = fileContent.Replace("__TEMPLATE_RESBATCH__", "Batch");
            // The prefix uses dots, as resource names do: project output turns "SQL\Package" into
            // "SQL.Package", while executable output keeps "Package".
            fileContent = fileContent.Replace("__TEMPLATE_RESFILENAMEPREFIX__",
                                              GetPackagePrefix(subPath).Replace('\\', '.'));
            fileContent = fileContent.Replace("__TEMPLATE_RESFILENAMEPROPERTIES__", "PackageProperties");
            fileContent = fileContent.Replace("__TEMPLATE_RESDLLNAMEPOSTFIX__", "Store");
            fileContent = fileContent.Replace("__TEMPLATE_RESDLLSUMMARY__", "Summary");

            // Path.Combine returns the second argument unchanged when it is a rooted path, as with
            // the temp files the executable build passes.
            String toFile = Path.Combine(_workingFolder, to);
            try
            {
                using (StreamWriter w = File.CreateText(toFile))
                    w.Write(fileContent);
            }
            catch (Exception e)
            {
                throw new PackagerException(
                    TextResources.GetFormattedText(Common.RESOURCES.EXCEPTION_UNABLE_TO_CREATE_CODE_FILE, toFile), e);
            }
        }

        /// <summary>
        /// Converts a template .resx into a binary .resources file; both reader and writer are
        /// closed even if copying fails.
        /// </summary>
        private void CreateVerifierResourceFile(String from, String to)
        {
            ResXResourceReader r = new ResXResourceReader(Path.Combine(_templateFolder, from));
            ResourceWriter w = new ResourceWriter(Path.Combine(_workingFolder, to));

            try
            {
                foreach (DictionaryEntry entry in r)
                    w.AddResource((String) entry.Key, entry.Value);
                w.Generate();
            }
            finally
            {
                r.Close();
                w.Close();
            }
        }

        /// <summary>
        /// Executable output writes a binary .resources file to embed with /res, and project output
        /// writes a .resx that the project embeds. Any failure, including the unknown-output-type
        /// throw, is rewrapped as an error while creating properties.
        /// </summary>
        private void CreatePropertiesResourceFile(String filename)
        {
            ResXResourceWriter w = null;
            ResourceWriter w2 = null;

            try
            {
                if (_outputType == OutputType.Executable)
                {
                    w2 = new ResourceWriter(Path.Combine(_workingFolder, filename));
                    foreach (DictionaryEntry entry in _properties)
                        w2.AddResource((String) entry.Key, (String) entry.Value);
                    w2.Generate();
                }
                else if (_outputType == OutputType.Project)
                {
                    // generate resx
                    w = new ResXResourceWriter(Path.Combine(_workingFolder, filename));
                    foreach (DictionaryEntry entry in _properties)
                        w.AddResource((String) entry.Key, (String) entry.Value);
                    w.Generate();
                }
                else
                {
                    throw new PackagerException(TextResources.GetText(Common.RESOURCES.EXCEPTION_OUTPUT_TYPE_NOT_RECOGNIZED));
                }
            }
            catch (Exception e)
            {
                throw new PackagerException(TextResources.GetText(Common.RESOURCES.EXCEPTION_ERROR_WHILE_CREATING_PROPERTIES), e);
            }
            finally
            {
                if (w != null) w.Close();
                if (w2 != null) w2.Close();
            }
        }
        #endregion

        #region Methods - Compilers
        /// <summary>
        /// Project output gives "SQL\Package" and executable output gives "Package".
        /// </summary>
        internal static string GetPackagePrefix(OutputType subPath)
        {
            String result = String.Empty;
            if (subPath == OutputType.Project)
                result = "SQL\\";
            return result + "Package";
        }

        /// <summary>
        /// Store 1 is held back because Package only learns at the end whether it is the only store
        /// and must be built as the main package. Other stores are built at once, and output types
        /// other than these two are ignored.
        /// </summary>
        internal void RegisterFiles(ArrayList list)
        {
            if (_outputType == OutputType.Project)
            {
                if (_fileNb == 1)
                    _intermediateResources.AddRange(list);
                else
                    CompilePackageInProjectFile(list);
            }
            else if (_outputType == OutputType.Executable)
            {
                if (_fileNb == 1)
                    _intermediateResources.AddRange(list);
                else
                    CompilePackageInExecutable(list);
            }
        }

        /// <summary>
        /// Builds one store with the C# compiler. Store 0 becomes &lt;fileName&gt;.exe from the
        /// template code, converted .resx files, copied DLLs, the properties resource and the batch
        /// files. Other stores become &lt;fileName&gt;.dll libraries that hold only batch
        /// resources.
        /// </summary>
        private void CompilePackageInExecutable(ArrayList listOfSourceFiles)
        {
            // The given batch files become /res switches, so every store, main or not, embeds
            // them.
            String listOfResources = GetListOfBatchFilesForCompiling(listOfSourceFiles);
            CSharpCodeProvider p = null;
            #region Compiler params
            CompilerParameters parms = new CompilerParameters();
            parms.GenerateExecutable = true;
            parms.GenerateInMemory = false;
            parms.IncludeDebugInformation = false;
            #endregion

            try
            {
                String[] fileList;
                #region Main package (+ Compile)
                if (_fileNb == 0)
                {
                    String l_sourceFilename,
                           l_templateFilename;
                    ArrayList l_templateFiles = new ArrayList();
                    #region Compile batch files
                    // Each template .cs file is written, with placeholders replaced, into a temp
                    // .cs file that becomes a source file of the executable.
                    String[] l_templateFileList = Directory.GetFiles(_templateFolder, "*.cs");
                    foreach (String l_filePath in l_templateFileList)
                    {
                        l_sourceFilename = Path.GetFileName(l_filePath);
                        l_templateFilename = _tempfiles.GetNewTempFile("cs");
                        l_templateFiles.Add(l_templateFilename);
                        CreateCodeFile(l_sourceFilename, l_templateFilename, _outputType);
                    }
                    fileList = (String[]) l_templateFiles.ToArray(typeof (String));
                    #endregion
                    #region Compile resource files
                    ArrayList l_resourceFiles = new ArrayList();
                    l_templateFiles = new ArrayList();

                    l_templateFileList = Directory.GetFiles(_templateFolder, "*.resx");
                    foreach (String l_filePath in l_templateFileList)
                    {
                        l_sourceFilename = Path.GetFileName(l_filePath);
                        l_resourceFiles.Add(l_sourceFilename);

                        l_templateFilename = _tempfiles.GetNewTempFile("resx");
                        l_templateFiles.Add(l_templateFilename);
                        CreateVerifierResourceFile(l_sourceFilename, l_templateFilename);
                    }

                    // Pairs each original .resx name with its converted temp file, so resource
                    // names follow the template names.
                    String param = GetListOfBatchFilesCompiled(l_resourceFiles, l_templateFiles);

                    l_templateFileList = Directory.GetFiles(_templateFolder, "*.dll");
                    foreach (String l_filePath in l_templateFileList)
                    {
                        l_templateFilename = _tempfiles.GetNewTempFile("dll");
                        File.Copy(l_filePath, l_templateFilename, true);
                        l_sourceFilename = Path.GetFileName(l_filePath);
                        // Each template DLL is embedded as a resource named after the store and
                        // the DLL, e.g. "Demo.Helper.dll" for package Demo.
                        param += " /res:\"" + l_templateFilename + "\"," + _fileName + "." + l_sourceFilename;
                    }

                    String propertyFilePath = _tempfiles.GetNewTempFile();
                    CreatePropertiesResourceFile(propertyFilePath);
                    String param2 = GetListOfMetaDataFilesCompiled(propertyFilePath);
                    #endregion

                    // References come from the template project file; /platform:x86 builds a
                    // 32-bit executable.
                    ReferencedAssemblies(parms);
                    parms.CompilerOptions = param + listOfResources + param2 +
                                            " /target:exe /platform:x86";
                    parms.OutputAssembly = Path.Combine(_output, _fileName + ".exe");

                    Status_ExecuteEvent(
                        new StatusEventArgs(TextResources.GetFormattedText(Common.RESOURCES.STATUS_MSG_COMPILING_EXE, _fileName), -1));
                }
                    #endregion
                    #region Not Main package (+ Compile)
                else
                {
                    // A store library has no code, only the batch resources in listOfResources.
                    fileList = new string[0];
                    this.Status_ExecuteEvent(
                        new StatusEventArgs(TextResources.GetFormattedText(Common.RESOURCES.STATUS_MSG_COMPILING_FILE, _fileName), -1));
                    parms.CompilerOptions = listOfResources + " /target:library";
                    parms.OutputAssembly = Path.Combine(_output, _fileName + ".dll");
                }
                #endregion

                p = new CSharpCodeProvider();

                // Changes the process's current directory; Package puts it back after an
                // executable build.
                Directory.SetCurrentDirectory(_workingFolder);
                CompilerResults cr = p.CompileAssemblyFromFile(parms, fileList);
                // Any error in Errors makes the build fail. Warnings alone do not.
                if (cr.Errors.HasErrors)
                {
                    // The message puts each entry of Errors, warnings included, on its own line
                    // after a fixed header.
                    String output = TextResources.GetText(Common.RESOURCES.MESSAGE_COMPILATION_ERRORS);
                    foreach (Object o in cr.Errors)
                        output += "\r\n" + o;
                    throw new PackagerException(output);
                }
            }
            finally
            {
                // The store's batch files go to the temp manager's DeleteFile whether compilation
                // succeeded or threw.
                DisposeTempFiles(listOfSourceFiles);
                if (p != null)
                    p.Dispose();
            }
        }

        /// <summary>
        /// Writes the project file for the current store into its working folder. Store 0 also gets
        /// the processed code files, the other template files and PackageProperties.resx, and
        /// starts from the template .csproj; other stores start from the embedded
        /// CSharpDLLProjectFile text. Each call gives the project a new GUID and records it for the
        /// solution.
        /// </summary>
        private void CompilePackageInProjectFile(IList listOfSourceFiles)
        {
            String projectContent;
            String resourceFile2 = string.Empty;

            if (_fileNb == 0)
            {
                foreach (String item in Directory.GetFiles(_templateFolder, "*.cs"))
                {
                    String fileName = Path.GetFileName(item);
                    CreateCodeFile(fileName, fileName, _outputType);
                }

                foreach (String item in Directory.GetFiles(_templateFolder))
                {
                    String fileName = Path.GetFileName(item);
                    // Code files and the project template are handled separately, so everything
                    // else, such as .resx or DLL files, is copied as is.
                    if (!fileName.EndsWith(".cs") && !fileName.EndsWith(".csproj"))
                        File.Copy(item, Path.Combine(_workingFolder, fileName), true);
                }

                resourceFile2 = ("PackageProperties.resx");
                CreatePropertiesResourceFile(resourceFile2);

                String projectFile = Path.Combine(_templateFolder, _projectSubFile);
                try
                {
                    using (StreamReader r = new StreamReader(projectFile))
                        projectContent = r.ReadToEnd();
                }
                catch (Exception e)
                {
                    throw new PackagerException(
                        TextResources.GetFormattedText(Common.RESOURCES.EXCEPTION_UNABLE_TO_OPEN_CODE_FILE, projectFile), e);
                }
            }
            else
            {
                projectContent = _resourceManager.GetString("CSharpDLLProjectFile");
            }

            String projectFileName = _fileName + ".csproj";

            projectContent = projectContent.Replace("__TEMPLATE_PROJECTNAME__",
                                                    Path.GetFileNameWithoutExtension(projectFileName));
            Guid guid = Guid.NewGuid();
            String guidStr = guid.ToString().ToUpper();
            projectContent = projectContent.Replace("__TEMPLATE_PROJECT_GUID__", "{" + guidStr + "}");

            #region Building string of files and application resources

            int i;
            String resFileStr = String.Empty;
            int cnt = listOfSourceFiles.Count;
            // Each resource file becomes an EmbeddedResource item; PackageProperties.resx is added
            // only for store 0.
            for (i = 0; i < cnt; i++)
                resFileStr += String.Format(
                    "\r\n<EmbeddedResource  Include=\"{0}\">\r\n  <SubType>Designer</SubType>\r\n</EmbeddedResource>\r\n",
                    listOfSourceFiles[i]);
            if (resourceFile2 != String.Empty)
                resFileStr += String.Format(
                    "\r\n<EmbeddedResource  Include=\"{0}\">\r\n  <SubType>Designer</SubType>\r\n</EmbeddedResource>\r\n",
                    resourceFile2);

            // Items go right after the last <ItemGroup> tag. 11 is the length of "<ItemGroup>", so
            // the insert point is just past the tag's closing bracket.
            int idx = projectContent.LastIndexOf("<ItemGroup>");

            if (idx != -1)
            {
                String projectContentStart = projectContent.Substring(0, idx + 11);
                String projectContentEnd = projectContent.Substring(idx + 11);
                projectContent = projectContentStart + resFileStr + projectContentEnd;
            }

            #endregion

            // A project without <ItemGroup> is rejected here, before anything is written.
            if (idx == -1)
                throw new PackagerException(
                    TextResources.GetFormattedText(Common.RESOURCES.EXCEPTION_PROJECT_FILE_WRONG_CONTENT, projectFileName));

            String projectFileFullPath = Path.Combine(_workingFolder, projectFileName);

            try
            {
                using (StreamWriter w = File.CreateText(projectFileFullPath))
                    w.Write(projectContent);
            }
            catch (Exception e)
            {
                throw new PackagerException(
                    TextResources.GetFormattedText(Common.RESOURCES.EXCEPTION_UNABLE_TO_CREATE_FILE, projectFileFullPath), e);
            }

            // Store 0 goes to the front so the solution lists the main project first.
            if (_fileNb == 0)
                _projects.Insert(0, new ProjectIdentity(_fileName, "{" + guidStr + "}"));
            else
                _projects.Add(new ProjectIdentity(_fileName, "{" + guidStr + "}"));
        }

        /// <summary>
        /// Writes &lt;package&gt;.sln in the output folder, with one project entry per recorded
        /// project and Debug and Release configurations for Any CPU.
        /// </summary>
        private void GenerateSolutionFile()
        {
            String solutionFileContent = "Microsoft Visual Studio Solution File, Format Version 9.00\r\n# Visual Studio 2005\r\n";
            foreach (ProjectIdentity pi in _projects)
            {
                // {{{1}}} yields the type GUID in braces. {2} serves as name, folder and file, so
                // "Demo" gives "Demo\Demo.csproj", matching the folder SetStoreIndex creates.
                solutionFileContent += String.Format(
                    "Project(\"{{{1}}}\") = \"{2}\", \"{2}\\{2}.csproj\", \"{0}\"\r\nEndProject\r\n", pi.Guid, "FAE04EC0-301F-11D3-BF4B-00C04F79EFBC",
                    pi.ProjectName);
            }
            solutionFileContent +=
                "Global\r\n\tGlobalSection(SolutionConfigurationPlatforms) = preSolution\r\n\t\tDebug|Any CPU = Debug|Any CPU\r\n\t\tRelease|Any CPU = Release|Any CPU\r\n\tEndGlobalSection\r\n\tGlobalSection(ProjectConfigurationPlatforms) = postSolution\r\n"
                ;
            foreach (ProjectIdentity pi in _projects)
            {
                solutionFileContent +=
                    "\t\t" + pi.Guid + ".Debug|Any CPU.ActiveCfg = Debug|Any CPU\r\n\t\t" + pi.Guid +
                    ".Debug|Any CPU.Build.0 = Debug|Any CPU\r\n\t\t" + pi.Guid + ".Release|Any CPU.ActiveCfg = Release|Any CPU\r\n\t\t" + pi.Guid + ".Release|Any CPU.Build.0 = Release|Any CPU\r\n"
                    ;
            }
            solutionFileContent +=
                "\tEndGlobalSection\r\n\tGlobalSection(SolutionProperties) = preSolution\r\n\t\tHideSolutionNode = FALSE\r\n\tEndGlobalSection\r\nEndGlobal\r\n"
                ;

            String solutionFilePath = Path.Combine(_output, _packageName + ".sln");
            try
            {
                using (StreamWriter w = File.CreateText(solutionFilePath))
                    w.Write(solutionFileContent);
            }
            catch (Exception e) {
                throw new PackagerException(TextResources.GetFormattedText(Common.RESOURCES.EXCEPTION_UNABLE_TO_CREATE_FILE, solutionFilePath), e);
            }
        }
        #endregion

        #region Methods - Codedom
        /// <summary>
        /// Builds /res switches for a store's batch files. The last file becomes Summary and the
        /// others are numbered from 1, so three files in store "DemoStore2" give
        /// DemoStore2.Package1, DemoStore2.Package2 and DemoStore2.PackageSummary resources. An
        /// empty list gives an empty string.
        /// </summary>
        private string GetListOfBatchFilesForCompiling(IList fileList)
        {
            int i,
                cnt;
            StringBuilder strParam = new StringBuilder(20000);
            String subPath = GetPackagePrefix(OutputType.Executable);
            strParam.Length = 0;
            cnt = fileList.Count;
            for (i = 0; i < cnt; i++)
            {
                String file = (String) fileList[i];
                String resource;
                if (i == cnt - 1)
                    resource = this._fileName + "." + subPath + "Summary.resources";
                else
                    resource = this._fileName + "." + subPath + (i + 1) + ".resources";
                strParam.Append(" /res:\"" + file + "\"," + resource);
            }
            return strParam.ToString();
        }

        /// <summary>
        /// Embedded as &lt;store&gt;.PackageProperties.resources, matching the "PackageProperties"
        /// name CreateCodeFile writes into the code.
        /// </summary>
        private string GetListOfMetaDataFilesCompiled(String propertiesFilePath)
        {
            return " /res:\"" + propertiesFilePath + "\"," + _fileName + ".PackageProperties.resources";
        }

        /// <summary>
        /// Pairs each template .resx name with its converted file, so "Strings.resx" in package
        /// Demo becomes Package.Demo.Strings.resources. When the two lists differ in length nothing
        /// is added.
        /// </summary>
        private String GetListOfBatchFilesCompiled(IList fileList, IList resList)
        {
            String strParam = String.Empty;
            if (fileList.Count == resList.Count)
            {
                int cnt = fileList.Count;
                for (int i = 0; i < cnt; i++)
                {
                    String fileName = (String) resList[i];
                    String resource = this._fileName + "." + Path.GetFileNameWithoutExtension(
                                                                 (String) fileList[i]) + ".resources";
                    strParam += " /res:\"" + fileName + "\",Package." + resource;
                }
            }
            return strParam;
        }
        #endregion
        #endregion

        #region Methods - Package creation
        /// <summary>
        /// Builds the whole package. Blocks 0 and 1 are written through a ResourceBatchWriter, then
        /// the main package is built as store 0. With one store it takes store 1's held-back files;
        /// otherwise it gets none and store 1 is built separately.
        /// </summary>
        public void Package()
        {
            String currentFolder = Directory.GetCurrentDirectory();

            if (!_initialized)
                throw new PackagerException(TextResources.GetText(Common.RESOURCES.EXCEPTION_PACKAGER_ENGINE_NOT_INITIALIZED));

            AddProperty(PROPERTY_PACKAGENAME, _packageName);
            AddProperty(PROPERTY_PACKAGECREATIONDATE, Convert.ToString(DateTime.Now));

            try
            {
                // Progress is counted in kilobytes: two 2 MB blocks give 4194304 bytes, so an
                // upper limit of 4096.
                ProgressPercentageTracker tracker = new ProgressPercentageTracker(this);
                if ((_orchestratorExec != null) && (_orchestratorData != null))
                    tracker.UpperLimit = (int)((_orchestratorExec.GetFileStream().Length + _orchestratorData.GetFileStream().Length) / 1024);
                else
                    try
                    {
                        FileInfo fileInfo = new FileInfo(_sourceFilename);
                        
                        tracker.UpperLimit = (int) (fileInfo.Length / 1024);
                    }
                    catch (Exception)
                    {
                        // A missing or unreadable source file falls back to a limit of 1.
                        tracker.UpperLimit = 1;
                    }

                ResourceBatchWriter batchWriter = new ResourceBatchWriter(this);

                batchWriter.StartBuildingExecutionBlock(0);
                AddFilesFromExecutionBlock(tracker, batchWriter);

                batchWriter.StartBuildingExecutionBlock(1);
                AddFilesFromExecutionBlock(tracker, batchWriter);
                batchWriter.Finish();

                if (_outputType == OutputType.Project)
                {
                    // With a single store, the last store's working folder replaces any existing
                    // folder named after the package, and the main project is then written there
                    // with store 1's files.
                    if (batchWriter.FileCount == 1)
                    {
                        // rename files correctly
                        String projectFolder = Path.Combine(_output, _packageName);
                        String solutionFolder = _workingFolder;

                        if (Directory.Exists(projectFolder))
                            Directory.Delete(projectFolder, true);
                        if (Directory.Exists(solutionFolder))
                            Directory.Move(solutionFolder, projectFolder);

                        SetStoreIndex(0);
                        CompilePackageInProjectFile(_intermediateResources);

                    }
                    else
                    {
                        SetStoreIndex(0);
                        // Removes the SQL folder that SetStoreIndex(0) created; without recursion
                        // the delete only succeeds while the folder is empty.
                        String tmpProj = Path.Combine(_workingFolder, "SQL");
                        if (Directory.Exists(tmpProj))
                            Directory.Delete(tmpProj);

                        // The main project gets no batch resources; store 1 then gets the
                        // held-back ones.
                        CompilePackageInProjectFile(new ArrayList());

                        SetStoreIndex(1);
                        CompilePackageInProjectFile(_intermediateResources);
                    }
                    // Written last, after every project has been recorded.
                    GenerateSolutionFile();
                }
                else if (_outputType == OutputType.Executable)
                {
                    // Same choice for executables: a single store becomes one exe holding all
                    // batches; otherwise the exe gets no batch resources and <package>Store1.dll
                    // gets them.
                    if (batchWriter.FileCount == 1)
                    {
                        SetStoreIndex(0);
                        CompilePackageInExecutable(_intermediateResources);
                    }
                    else
                    {
                        SetStoreIndex(0);
                        CompilePackageInExecutable(new ArrayList());

                        SetStoreIndex(1);
                        CompilePackageInExecutable(_intermediateResources);
                    }
                }
            }
            finally
            {
                // Only executable builds change the current directory, so restoring it, like
                // replacing the temp manager, is limited to that output.
                if (_outputType == OutputType.Executable)
                {
                    DisposeTempDir();
                    Directory.SetCurrentDirectory(currentFolder);
                }
                _projects.Clear(); // need to be cleared when we re-use the packager engine to build a new instance.
                _intermediateResources.Clear();
            }
        }

        /// <summary>
        /// Adds the assemblies referenced by the template project file to the compiler parameters.
        /// </summary>
        /// <param name="parms"></param>
        private void ReferencedAssemblies(CompilerParameters parms)
        {
            string projectFilePath = Path.Combine(_templateFolder, _projectSubFile);
            
            XmlDocument projectFile = new XmlDocument();
            // No external resources are resolved while the project file loads.
            projectFile.XmlResolver = null;
            projectFile.Load(projectFilePath);
            
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(projectFile.NameTable);
            // Elements of an MSBuild project live in this namespace, and XPath needs a prefix to
            // match them.
            nsmgr.AddNamespace("ab", "http://schemas.microsoft.com/developer/msbuild/2003");

            XmlNodeList referenceNodes = projectFile.SelectNodes("//ab:Reference", nsmgr);
            foreach (object o in referenceNodes)
            {
                XmlElement el = o as XmlElement;
                if (el != null)
                {
                    XmlAttribute includeAttribute = el.Attributes["Include"];
                    if (includeAttribute != null)
                    {
                        string assemblyName = includeAttribute.Value;
                        // A single HintPath overrides the Include name; with none, or with
                        // several, the Include name is kept.
                        XmlNodeList hintPath = el.GetElementsByTagName("HintPath");
                        if ((hintPath != null) && (hintPath.Count == 1))
                            assemblyName = hintPath[0].InnerText;

                        assemblyName = Path.GetFileName(assemblyName);

                        // Only names starting with "ZalriLio." are taken from the template folder;
                        // others stay bare file names.
                        if (assemblyName.StartsWith("ZalriLio."))
                            assemblyName = Path.Combine(_templateFolder, assemblyName);
                        String extension = Path.GetExtension(assemblyName);
                        // Any name not ending in .dll gets it appended, so "System.Xml" becomes
                        // "System.Xml.dll".
                        if (String.IsNullOrEmpty(extension) || extension.ToLower() != ".dll")
                            assemblyName += ".dll";

                        parms.ReferencedAssemblies.Add(assemblyName);
                    }
                }
            }
        }
        #endregion

        #region Methods - IDisposable
        /// <summary>
        /// Releases only the license; nulling it makes a second call do nothing.
        /// </summary>
        public void Dispose()
        {
            if (license != null) { license.Dispose(); license = null; }
        }
        #endregion
        #region Methods - Package Validation (Name / File)
#region Methods - Package Validation (Name / File)
        /// <summary>
        /// Checks if the given string is a valid package name.
        /// A valid package name begins with a letter or underscore, and contains only numbers, letters and underscore.
        /// </summary>
        /// <param name="packageName">the string that is checked</param>
        /// <returns>returns whether the string is a valid name</returns>
        public static Boolean IsValidPackageName(String packageName)
        {
            if (packageName == null)
                return false;
            // Surrounding whitespace is ignored, so "  Demo " passes.
            String testName = packageName.Trim();
            if (testName.Length == 0)
                return false;

            for (int i = 0; i < testName.Length; i++)
            {
                char c = testName[i];
                // Letters and underscores pass anywhere, while a digit passes only after the first
                // character: "_a1" is valid, but "1a" and "a-b" are not.
                if ((!Char.IsLetter(c)) &&
                    (c != '_') &&
                    ((!Char.IsLetterOrDigit(c) || (i <= 0))))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if the given file is made by the packager.
        /// It can be the executable or a store dll.
        /// </summary>
        /// <param name="packageName">the package name</param>
        /// <param name="fileName">the file from which the package must be checked</param>
        /// <returns>returns whether the string is a valid file</returns>
        public static Boolean IsFileFromPackage(String packageName, String fileName)
        {
            if ((packageName == null) || (fileName == null))
                return false;
            // Comparisons ignore case. For package Demo, Demo.exe and demostore12.dll match, but
            // DemoStore.dll and DemoStoreX.dll do not.
            String stringToTest = Path.GetFileNameWithoutExtension(fileName).ToLower();
            String extension = Path.GetExtension(fileName).ToLower();
            if (extension == ".exe")
                return (stringToTest == packageName.ToLower());
            if (extension != ".dll")
                return false;

            String storeNameBase = (packageName + "Store");
            storeNameBase = storeNameBase.ToLower();
            if (!stringToTest.StartsWith(storeNameBase))
                return false;
            String endOfString = stringToTest.Substring(storeNameBase.Length);
            if (endOfString.Length == 0)
                return false;
            foreach (char c in endOfString)
            {
                if (!Char.IsDigit(c))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes the files from a package.
        /// Only files called 'packageName.exe' and the stores must exist.
        /// </summary>
        /// <param name="folder">the folder that contains the package</param>
        /// <param name="packageName">the package name</param>
        public static void DeletePackageFiles(String folder, String packageName)
        {
            // A missing folder skips everything, and File.Delete does nothing when the exe is
            // absent.
            if (Directory.Exists(folder))
            {
                File.Delete(Path.Combine(folder, packageName + ".exe"));
                String[] files = Directory.GetFiles(folder, packageName + "Store*.dll");
                foreach (String file in files)
                    File.Delete(file);
            }
        }

#endregion

        #endregion
    }
}
