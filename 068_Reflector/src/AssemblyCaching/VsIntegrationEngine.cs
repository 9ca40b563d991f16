using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using EnvDTE;
using EnvDTE80;
using System.IO;
using VSLangProj;
using System.IO.IsolatedStorage;
using System.Globalization;
using System.Security.Cryptography;
using log4net;
using Adapters;
using App.Resources;
using AppSupport;
using LoggingSupport;
using ZalriLio.Reflector.Addin.Engine;
using ZalriLio.Reflector.Tools;
using EngineUtil = ZalriLio.Reflector.Debugger.Engine.Util;

namespace AssemblyCaching
{
    internal class VsIntegrationEngine : IIntegrationEngine
    {
        /// <summary>
        /// The logger is created once per type, before any instance exists, so the static members
        /// that log can rely on it.
        /// </summary>
        static VsIntegrationEngine()
        {
            log = LogService2.GetLogger((string)StringTable2.ReadFragment205126Len96());
        }

        /// <summary>
        /// The constructor only stores its arguments. The comparer is used for the sets returned to
        /// callers, and the registry root may be null, in which case JustMyCode can only read the
        /// IDE setting.
        /// </summary>
        public VsIntegrationEngine(EnvDTE80.DTE2 dte, ZalriLio.Reflector.Tools.IGacLocationFinder gacLocationFinder, Adapters.IReferenceResolver referenceResolver, IEqualityComparer<AssemblyReference> referenceComparer, string registryRoot)
        {
            this.dte = dte;
            this.gacLocationFinder = gacLocationFinder;
            this.referenceResolver = referenceResolver;
            this.referenceComparer = referenceComparer;
            this.registryRoot = registryRoot;
        }

        /// <summary>
        /// Gets the start up project. (Returns null if the solution build defines no startup projects)
        /// </summary>
        /// <returns>The start up project</returns>
        private EnvDTE.Project GetStartupProject()
        {
            EnvDTE.Project startupProject = null;
            EnvDTE80.SolutionBuild2 solutionBuild2;
            if ((solutionBuild2 = dte.Solution.SolutionBuild as EnvDTE80.SolutionBuild2) != null && solutionBuild2.StartupProjects != null)
            {
                // If a startup project has been designated, we'll use that
                string startupProjectUniqueName = (string)((Array)solutionBuild2.StartupProjects).GetValue(0);
                // The walk does not stop at a match, so if several projects match, the last one
                // visited wins. Matching on the file name alone lets projects with the same file
                // name in different folders match each other.
                ForEachProject(project =>
                    {
                        // Match either the whole unique name or just its file name part
                        try
                        {
                            if (project.UniqueName == startupProjectUniqueName || Path.GetFileName(project.UniqueName) == Path.GetFileName(startupProjectUniqueName)) startupProject = project;
                        }
                        catch (ArgumentException) 
                        {
                            // No set unique name: ignore and continue
                        }
                        catch (NullReferenceException)
                        {
                            // No set unique name: ignore and continue
                        }
                        catch (System.Runtime.InteropServices.COMException)
                        {
                            // No unique name support for these project types: ignore and continue
                        }
                    });
                // A startup project that is named but not found among the walked projects is an
                // error, while a solution with no startup projects returns null. Callers rely on
                // this difference.
                if(startupProject == null) throw new InvalidOperationException((string)StringTable2.ReadFragment232452Len64() + startupProjectUniqueName);
                return startupProject;
            }
            else
            {
                return null;
            }
        }

        private bool StartupProjectFileExists()
        {
            string projectName = (string)dte.Solution.Properties.Item(StringTable2.ReadFragment231986Len28()).Value;
            // Project names that start with the checked prefix are treated as having no project
            // file beside the solution.
            if (projectName.StartsWith((string)StringTable2.TextAt2666Len2())) return false;

            string solutionFilePath = (string)dte.Solution.Properties.Item(StringTable2.ReadFragment7264Len8()).Value;
            if (String.IsNullOrEmpty(solutionFilePath)) return false;

            // The project name is taken relative to the solution directory. For example, solution
            // C:\s\a.sln with name b.csproj gives C:\s\b.csproj.
            string projectFilePath = Path.Combine(Path.GetDirectoryName(solutionFilePath), projectName);
            return File.Exists(projectFilePath);
        }

        public FrameworkLanguageSelection StartupFrameworkLanguageSelection
        {
            get
            {
                // With no open solution, or with a project file beside the solution, the defaults
                // are returned without inspecting any project.
                if (!IsSolutionOpen || StartupProjectFileExists())
                {
                    return new FrameworkLanguageSelection(Switch2.On, LanguageSelection.Auto, LanguageVersion.VisualCSharp8);
                }

                var currentLanguage = LanguageSelection.Auto;
                var currentLanguageVersion = LanguageVersion.VisualCSharp8;
                var currentFramework = Switch2.On;

                EnvDTE.Project startupProject = null;
                try
                {
                    startupProject = GetStartupProject();
                }
                catch (InvalidOperationException)
                {
                    // There might not be a startup project defined (e.g. if there's more than one project in a solution and none is marked as Startup Project.)
                }

                if (startupProject != null)
                {
                    // The language is set to C# only when the project kind equals the compared
                    // string; any other kind stays Auto.
                    if (startupProject.Kind == (string)StringTable2.ReadFragment231682Len76()) currentLanguage = LanguageSelection.CSharp;

                    try
                    {
                        // Get the project properties
                        var projectProperties = startupProject.Properties;
                        if (projectProperties != null)
                        {
                            var targetFramework = projectProperties.Item(StringTable2.ReadFragment23824Len30());
                            // The property value is unboxed to uint, so a boxed value of any other
                            // type throws InvalidCastException, which is caught below and leaves
                            // the defaults.
                            uint targetFrameworkValue = (uint)targetFramework.Value;

                            switch (targetFrameworkValue)
                            {
                                // Target values 0 and 65537 keep the default framework setting and
                                // language version.
                                case 0:
                                case 65537:
                                    break;

                                default:
                                    currentFramework = GetFrameworkForTarget(targetFrameworkValue, ref currentLanguageVersion);
                                    break;
                            }

                            // Whenever the framework ends as On, the language version is forced
                            // back to the default. This also applies to values that
                            // GetFrameworkForTarget maps through its default branch.
                            if (currentFramework == Switch2.On)
                            {
                                currentLanguageVersion = LanguageVersion.VisualCSharp8;
                            }
                        }
                    }
                    catch (ArgumentException)
                    {
                        // Ignore and keep the defaults
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        // Ignore and keep the defaults
                        log.Warn(StringTable2.ReadFragment230584Len140());
                    }
                    catch (InvalidCastException)
                    {
                        // Ignore and keep the defaults
                    }
                    catch (NotImplementedException)
                    {
                        // Ignore and keep the defaults
                    }
                }
                return new FrameworkLanguageSelection(currentFramework, currentLanguage, currentLanguageVersion);
            }
        }

        /// <summary>
        /// Creates a hexadecimal hash string from the given text, so that it can be used
        /// as part of a file name.
        /// </summary>
        /// <param name="text">The text to hash.</param>
        /// <returns>The hash as a hexadecimal string.</returns>
        private static string HashText(string text)
        {
            // Encoding.ASCII replaces every non-ASCII character with '?', so two file names that
            // differ only in such characters hash the same and share stored settings.
            byte[] textBytes = Encoding.ASCII.GetBytes(text);
            // MD5 always yields 16 bytes, so the result is 16 formatted byte strings appended in
            // order. The hash serves only as a stable file-name part.
            byte[] hashedBytes = new MD5CryptoServiceProvider().ComputeHash(textBytes);

            StringBuilder stringBuilder = new StringBuilder();

            foreach (byte b in hashedBytes)
            {
                stringBuilder.Append(b.ToString((string)StringTable2.ReadFragment89100Len4()));
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Determines the framework and language version for a project's target framework value.
        /// </summary>
        /// <param name="targetFramework">The target framework value of the project.</param>
        /// <param name="languageVersion">Receives the language version for the target framework.</param>
        private static Switch2 GetFrameworkForTarget(uint targetFramework, ref LanguageVersion languageVersion)
        {
            Switch2 result;
            // Only 131072, 196608 and 196613 switch the framework Off, each with its own language
            // version. Every other value gives On with the default version.
            switch (targetFramework)
            {
                case 131072:
                    result = Switch2.Off;
                    languageVersion = LanguageVersion.VisualCSharp2;
                    break;
                case 196608:
                case 196613:
                    result = Switch2.Off;
                    languageVersion = LanguageVersion.VisualCSharp35;
                    break;
                default:
                    result = Switch2.On;
                    languageVersion = LanguageVersion.VisualCSharp8;
                    break;
            }
            return result;
        }

        public ICollection<AssemblyReference> GetReferencedAssemblies()
        {
            Dictionary<ProcessorArchitecture, List<AssemblyReference>> dictionary = GetReferencesByArchitecture();
            // The comparer passed to the constructor merges references that resolved under several
            // architectures, so each appears once in the result.
            EngineUtil.HashSet<AssemblyReference> result = new EngineUtil.HashSet<AssemblyReference>(referenceComparer);
            foreach (KeyValuePair<ProcessorArchitecture, List<AssemblyReference>> current in dictionary)
            {
                ProcessorArchitecture key = current.Key;
                // Dependencies are resolved per architecture so that the GAC lookup uses the
                // architecture of the projects that referenced them.
                IEnumerable<AssemblyReference> finalResult = ResolveDependencies(current.Value, key);
                result.AddRange(finalResult);
            }
            return result;
        }

        /// <summary>
        /// Gets the references of the solution, grouped by processor architecture.
        /// </summary>
        /// <returns></returns>
        private Dictionary<ProcessorArchitecture, List<AssemblyReference>> GetReferencesByArchitecture()
        {
            Dictionary<ProcessorArchitecture, List<AssemblyReference>> returnValue = new Dictionary<ProcessorArchitecture, List<AssemblyReference>>();

            // Get the IsSolutionOpen property value
            if (!IsSolutionOpen) return new Dictionary<ProcessorArchitecture, List<AssemblyReference>>();

            // Is the startup project a file beside the solution? Then use that file only
            if (StartupProjectFileExists())
            {
                string projectName = (string)dte.Solution.Properties.Item(StringTable2.ReadFragment231986Len28()).Value;
                string projectPath = Path.Combine(Path.GetDirectoryName((string)dte.Solution.Properties.Item(StringTable2.ReadFragment7264Len8()).Value), projectName);
                if (File.Exists(projectPath))
                {
                    AssemblyReference projectFileReference = CreateFileReference(projectPath);
                    List<AssemblyReference> projectFileReferences = new List<AssemblyReference> { projectFileReference };
                    // A project file beside the solution is returned as the single reference under
                    // the environment architecture. CreateFileReference can return null, so this
                    // list may hold a null entry, and ResolveDependencies skips nulls.
                    returnValue.Add(ArchitectureDetector.GetArchitectureFromEnvironment(), projectFileReferences);
                }
            }
            else
            {
                // The lambda captures returnValue, so each project's references are added to the
                // same dictionary as ForEachReference visits them.
                ZalriLio.Reflector.Addin.Engine.Action<AssemblyReference, ProcessorArchitecture> action = (assemblyReference, processorArchitecture) => AddExistingReference(returnValue, processorArchitecture, assemblyReference);
                ForEachReference(action);
            }
            return returnValue;
        }

        private AssemblyReference CreateFileReference(string location)
        {
            string assemblyName = referenceResolver.NormalizeLocation(location);
            string name;
            string version;
            string publicKey;
            // The location is normalized to a display name and parsed. If parsing fails, null is
            // returned instead of a partial reference.
            if (AssemblyReference.ParseDisplayName(assemblyName, out name, out version, out publicKey)) return new AssemblyReference(location, name, version);
            return null;
        }

        /// <summary>
        /// Gets the assemblies referenced directly by the projects of the current solution.
        /// </summary>
        /// <returns></returns>
        public ICollection<AssemblyReference> GetDirectlyReferencedAssemblies()
        {
            EngineUtil.HashSet<AssemblyReference> result = new EngineUtil.HashSet<AssemblyReference>(referenceComparer);
            // Unlike GetReferencedAssemblies, this returns only the direct references, with no
            // dependency walk.
            foreach (List<AssemblyReference> current in GetReferencesByArchitecture().Values)
            {
                result.AddRange(current);
            }
            return result;
        }

        private static void AddExistingReference(IDictionary<ProcessorArchitecture, List<AssemblyReference>> references, ProcessorArchitecture processorArchitecture, AssemblyReference assemblyReference)
        {
            // References whose file is not on disk are dropped here, so everything collected has
            // an existing location.
            if (!File.Exists(assemblyReference.Location)) return;

            List<AssemblyReference> refList;
            references.TryGetValue(processorArchitecture, out refList);
            if (refList == null)
            {
                refList = new List<AssemblyReference>();
                references[processorArchitecture] = refList;
            }
            // List.Contains uses the reference's own equality, not the constructor's comparer, so
            // duplicates within one architecture depend on how AssemblyReference defines Equals.
            if (!(references[processorArchitecture].Contains(assemblyReference)))
                references[processorArchitecture].Add(assemblyReference);
        }

        /// <summary>
        /// Determine all referenced assemblies from the projects references.
        /// The project references are the list of assemblies that are directly referenced, but not all .NET
        /// assemblies directly reference all other .NET assemblies used by it, so we need to!
        /// </summary>
        /// <param name="references"></param>
        /// <param name="processorArchitecture"></param>
        /// <returns></returns>
        private IEnumerable<AssemblyReference> ResolveDependencies(IEnumerable<AssemblyReference> references, ProcessorArchitecture processorArchitecture)
        {
            // This set uses default equality, while the caller merges the results with the
            // constructor's comparer.
            EngineUtil.HashSet<AssemblyReference> result = new EngineUtil.HashSet<AssemblyReference>();

            // Add the list of References to our result HashSet
            foreach (AssemblyReference reference in references)
            {
                if (reference != null) result.Add(reference);
            }
            // The queue receives the input as given, nulls included, and the loop below skips
            // them.
            Queue<AssemblyReference> queue = new Queue<AssemblyReference>(references);

            while (queue.Count > 0)
            {
                AssemblyReference current = queue.Dequeue();
                if (current != null)
                {
                    string location = current.Location;
                    if (!string.IsNullOrEmpty(location) && File.Exists(location))
                    {
                        List<string> dependencyNames;
                        // Only files that exist are opened to read their dependency names.
                        referenceResolver.ResolveReferences(location, out dependencyNames);
                        foreach (string dependencyName in dependencyNames)
                        {
                            string simpleName;
                            string version;
                            string publicKeyToken;
                            AssemblyReference.ParseDisplayName(dependencyName, out simpleName, out version, out publicKeyToken);
                            // The GAC is tried first for the recorded architecture. Otherwise the
                            // dependency is looked for beside the assembly that references it,
                            // with the first extension and then the second.
                            string dependencyLocation = gacLocationFinder.FindAssemblyLocation(dependencyName, processorArchitecture);
                            if (string.IsNullOrEmpty(dependencyLocation))
                            {
                                string directoryName = Path.GetDirectoryName(location);
                                dependencyLocation = Path.Combine(directoryName, (simpleName + (string)StringTable2.ReadFragment638Len8()));
                                if (!File.Exists(dependencyLocation))
                                    dependencyLocation = Path.Combine(directoryName, (simpleName + (string)StringTable2.ReadFragment13156Len8()));
                                if (string.IsNullOrEmpty(dependencyLocation))
                                {
                                    continue;
                                }
                            }

                            if (File.Exists(dependencyLocation))
                            {
                                AssemblyReference dependency =
                                    new AssemblyReference(dependencyLocation, dependencyName, simpleName, version);
                                // Only newly seen dependencies are queued, so each assembly is
                                // expanded at most once. This ends the walk even when assemblies
                                // depend on each other in a cycle.
                                if (!(result.Contains(dependency)))
                                {
                                    result.Add(dependency);
                                    queue.Enqueue(dependency);
                                }
                            }
                        }
                    }
                }
            }
            return new List<AssemblyReference>(result);
        }

        /// <summary>
        /// Processes the projects.
        /// In particular, recursively loop through all projects and their sub projects, and run a delegate over them
        /// The delegate could, for example, add all references of a project to a list - this method takes care of 
        /// all the recursion and exceptions etc that can come from the IDE query, allowing the delegate to focus
        /// on doing something with the project.
        /// </summary>
        /// <param name="action"></param>
        private void ForEachProject(System.Action<Project> action)
        {
            // Loop through the projects associated with the IDE solution
            IEnumerator enumerator = ((EnvDTE._Solution)dte.Solution).Projects.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    Project project = (Project)(enumerator.Current);
                    // The action runs on a top-level project before its sub-projects. Exceptions
                    // thrown by the action itself are not caught here and end the walk.
                    action(project);
                    try
                    {
                        // The listed exceptions from walking sub-projects are ignored per project,
                        // so one awkward project does not stop the others from being visited.
                        ForEachSubProject(action, project.ProjectItems);
                    }
                    catch (NotImplementedException) 
                    {
                        // Do nothing - sub-projects are not supported for this project type
                    }
                    catch (System.Runtime.InteropServices.SEHException) 
                    {
                        // Do nothing - unknown exception raised by some projects
                    }
                    catch (NullReferenceException)
                    {
                        // This usually occurs when we don't have references to the project, for example
                        // when trying to get sub items of an Installer Project
                    }
                }
            }
            finally
            {
                // The enumerator is disposed if it supports IDisposable, also when the action
                // throws.
                IDisposable disposable;
                if ((disposable = (enumerator as IDisposable)) != null)
                {
                    disposable.Dispose();
                }
            }
        }

        private static void ForEachSubProject(System.Action<Project> action, ProjectItems projectItems)
        {
            if (projectItems != null)
            {
                IEnumerator enumerator = projectItems.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ProjectItem projectItem = (ProjectItem)enumerator.Current;
                        Project subProject = projectItem.SubProject;
                        if (subProject != null)
                        {
                            // Nested sub-projects are visited before the project that contains
                            // them.
                            ForEachSubProject(action, subProject.ProjectItems);
                            action(subProject);
                        }
                    }
                }
                finally
                {
                    IDisposable disposable;
                    if ((disposable = (enumerator as IDisposable)) != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }

        // Evaluates all references in all current projects in 
        // the IDE solution, calling the action on each
        private void ForEachReference(ZalriLio.Reflector.Addin.Engine.Action<AssemblyReference,
            ZalriLio.Reflector.Tools.ProcessorArchitecture> action)
        {
            ForEachProject((project) => ProcessProjectReferences(project, action));
        }

        /// <summary>
        /// Processes the references of a specific project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="action">The action to run on each reference.</param>
        public void ProcessProjectReferences(Project project, ZalriLio.Reflector.Addin.Engine.Action<AssemblyReference, ZalriLio.Reflector.Tools.ProcessorArchitecture> action)
        {
            ProcessProjectReferences(project, action, null);
        }

        public void ProcessProjectReferences(Project project, ZalriLio.Reflector.Addin.Engine.Action<AssemblyReference, ZalriLio.Reflector.Tools.ProcessorArchitecture> action, ProcessProjectReferencesOptions options)
        {
            // Get the architecture of the project's current configuration
            ProcessorArchitecture processorArchitecture = VsIntegrationEngine.GetProcessorArchitecture(project);

            // We try and treat the project as a C# project
            VSLangProj.VSProject vsProject = null;
            try
            {
                // "as" gives null for other project types. The catch blocks are for automation
                // objects that throw when Object is read.
                vsProject = project.Object as VSLangProj.VSProject;
            }
            catch(InvalidCastException)
            {
                return;
            }
            catch(NotImplementedException)
            {
                // The cast is not supported for incompatible projects
                return;
            }
            catch(System.Runtime.InteropServices.SEHException)
            {
                // Triggered by projects with no object
                return;
            }

            // If we got a VSProject, it's a C# project
            IEnumerable references = options == null ? null : options.References;
            NameFilterFunc nameFilter = options == null ? null : options.NameFilter;
            
            if (vsProject != null)
            {
                // For C# projects, get all the assembly References
                IEnumerable projectReferences = vsProject.References;
                // References from the options replace the project's own list, but each entry is
                // still cast to VSLangProj.Reference by the foreach. An entry of another type
                // throws InvalidCastException.
                if (references != null) projectReferences = references;

                foreach (VSLangProj.Reference reference in projectReferences)
                {
                    // The name filter is applied before anything else is read from a reference, so
                    // rejected references cost no further calls.
                    if (nameFilter != null)
                        if (!nameFilter(reference.Name))
                            continue;

                    try
                    {
                        // Ignore project references etc
                        if (reference.SourceProject == null)
                        {
                            try
                            {
                                // A reference that cannot be resolved is logged and skipped, so
                                // processing continues with the next one. Exceptions of other
                                // types are not caught here.
                                action(CreateReference(reference, processorArchitecture), processorArchitecture);
                            }
                            catch (ReferenceException referenceException)
                            {
                                if (log.IsWarnEnabled) log.Warn(referenceException, referenceException);
                            }
                            catch (ApplicationException applicationException)
                            {
                                if (log.IsWarnEnabled) log.Warn(applicationException, applicationException);
                            }
                        }
                    }
                    catch (System.Runtime.InteropServices.COMException comException)
                    {
                        // Sometimes a COMException is thrown here - we can just carry on
                        // since there's nothing we can do now.
                        if (log.IsWarnEnabled) log.Warn(StringTable2.ReadFragment228998Len100(), comException);
                    }
                }
            }
            else
            {
                // Now try treating it as a Web Site
                VsWebSite.VSWebSite webSite = null;
                try
                {
                    webSite = project.Object as VsWebSite.VSWebSite;
                } 
                catch(System.Runtime.InteropServices.SEHException)
                {
                    // Triggered by projects with no object
                    return;
                }

                // If we get a VSWebSite, it's a Web Site project
                if (webSite != null)
                {
                    // For Web Site projects, get all the assembly references
                    IEnumerable webSiteReferences = webSite.References;
                    if (references != null) webSiteReferences = references;

                    foreach (VsWebSite.AssemblyReference webReference in webSiteReferences)
                    {
                        if (nameFilter != null)
                            if (!nameFilter(webReference.Name))
                                continue;

                        // Web site references are not wrapped in a try block, so a
                        // ReferenceException or ApplicationException from CreateWebSiteReference
                        // ends the processing of this project.
                        AssemblyReference assemblyReference = CreateWebSiteReference(webReference, processorArchitecture);
                        action(assemblyReference, processorArchitecture);
                    }
                }
            }
        }

        private AssemblyReference CreateReference(VSLangProj.Reference reference, ProcessorArchitecture processorArchitecture)
        {
            string identity = null;
            string version;
            version = null;
            try
            {
                version = reference.Version;
            }
            catch (System.Runtime.InteropServices.SEHException)
            {
                // No version due to exception - carry on and use the identity version 
            }

            // No version? Use the identity to get the name and version, and then look up the GAC
            // to get the details from the .dll
            if (string.IsNullOrEmpty(version))
            {
                version = null;
                try
                {
                    identity = reference.Identity;
                }
                catch (Exception ex)
                {
                    // Any failure to read the identity is rethrown as ReferenceException, which
                    // the caller logs and skips.
                    throw new ReferenceException(String.Format((string)StringTable2.ReadFragment227750Len124(), ex.Message), ex);
                }

                string name;
                string parsedPublicKeyToken;
                if (identity != null) AssemblyReference.ParseDisplayName(identity, out name, out version, out parsedPublicKeyToken);
            }
            else
            {
                string publicKeyToken;
                try
                {
                    publicKeyToken = reference.PublicKeyToken;
                    string culture = reference.Culture;

                    // An empty culture is replaced with a fixed value, so the built display name
                    // always has all four parts.
                    if (String.IsNullOrEmpty(culture)) culture = (string)StringTable2.ReadFragment23656Len14();
                    // The identity is rebuilt as a display name from name, version, culture and
                    // public key token, which is the form the GAC lookup takes.
                    identity = reference.Identity + (string)StringTable2.ReadFragment23602Len20() + version +
                                    (string)StringTable2.ReadFragment23636Len20() + culture +
                                    (string)StringTable2.ReadFragment23670Len34() + publicKeyToken;
                }
                catch (Exception exception)
                {
                    throw new ReferenceException(String.Format((string)StringTable2.ReadFragment225312Len158(), version, exception.Message), exception);
                }
            }

            string location = null;
            if (identity != null)
            {
                // Get the path for this assembly from the identity information
                location = gacLocationFinder.FindAssemblyLocation(identity, processorArchitecture);
            }

            // When the GAC lookup by identity fails, the reference's own path is used. If that
            // path normalizes to a name found in the GAC, the GAC copy is preferred.
            if (string.IsNullOrEmpty(location))
            {
                // Still no location: try using the path given in the reference instead, and look that assembly up in the GAC if possible.
                try
                {
                    // A reference to a COM object can throw NullReferenceException here, and the
                    // location then stays empty.
                    location = reference.Path;
                }
                catch (System.NullReferenceException)
                {
                    // hit if reference pointing at a COM object
                }

                // May be empty still if the reference was to a COM instance
                if (!string.IsNullOrEmpty(location))
                {
                    string assemblyName = referenceResolver.NormalizeLocation(location);
                    string gacLocation = gacLocationFinder.FindAssemblyLocation(assemblyName, processorArchitecture);
                    if (!string.IsNullOrEmpty(gacLocation)) location = gacLocation;
                }
            }

            if (string.IsNullOrEmpty(location))
            {
                // No path could be found, so throw a special exception that's ignored and allows processing to continue:
                try
                {
                    throw new ReferenceException((string)StringTable2.ReadFragment219460Len62() + reference.Identity + (string)StringTable2.ReadFragment214986Len32());
                }
                catch (ReferenceException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    throw new ReferenceException(String.Format((string)StringTable2.ReadFragment221930Len162(), exception.Message), exception);
                }
            }
            AssemblyReference result;
            try
            {
                // A COMException from reading the name is turned into a ReferenceException so the
                // caller logs and skips the reference.
                result = new AssemblyReference(location, reference.Name, version);
            }
            catch (System.Runtime.InteropServices.COMException comException)
            {
                // Flag the reference as a potential issue rather than fail
                throw new ReferenceException((string)StringTable2.ReadFragment219460Len92(), comException);
            }
            return result;
        }

        private AssemblyReference CreateWebSiteReference(VsWebSite.AssemblyReference webReference, ProcessorArchitecture processorArchitecture)
        {
            string publicKeyToken;
            string name;
            string version;
            try
            {
                // Only IOException from parsing is wrapped; other exceptions propagate.
                AssemblyReference.ParseDisplayName(webReference.StrongName, out name, out version, out publicKeyToken);
            }
            catch (IOException ioException)
            {
                throw new ReferenceException(String.Format((string)StringTable2.ReadFragment218506Len166(), webReference.Name, ioException.Message), ioException);
            }
            
            // Website references have a FullPath if the assembly is not in the GAC!
            string location = webReference.FullPath;
            // A non-empty FullPath is used directly. Only when it is empty is the GAC searched by
            // strong name, and failing that an ApplicationException is thrown.
            if (string.IsNullOrEmpty(location))
            {
                location = gacLocationFinder.FindAssemblyLocation(webReference.StrongName, processorArchitecture);
                if (string.IsNullOrEmpty(location))
                    throw new ApplicationException((string)StringTable2.ReadFragment215840Len54() + webReference.Name + (string)StringTable2.ReadFragment214984Len104());
                
                return new AssemblyReference(location, webReference.StrongName, name, version);
            }
            else
            {
                return new AssemblyReference(location, name, version);
            }
        }

        private static ProcessorArchitecture GetProcessorArchitecture(EnvDTE.Project project)
        {
            EnvDTE.ConfigurationManager configurationManager;
            try
            {
                configurationManager = project.ConfigurationManager;

                // Some projects don't have this!
                if (configurationManager == null) return ArchitectureDetector.GetArchitectureFromEnvironment();
            }
            catch (InvalidCastException)
            {
                return ArchitectureDetector.GetArchitectureFromEnvironment();
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return ArchitectureDetector.GetArchitectureFromEnvironment();
            }
            catch (NotImplementedException)
            {
                return ArchitectureDetector.GetArchitectureFromEnvironment();
            }

            EnvDTE.Configuration activeConfiguration = null;
            bool throwingException = false;
            try
            {
                activeConfiguration = configurationManager.ActiveConfiguration;

                // Some projects don't have this!
                if (activeConfiguration == null) return ArchitectureDetector.GetArchitectureFromEnvironment();
            }
            catch (ArgumentException)
            {
                // The exception is thrown i.e. if you have two sets of projects in a solution, one with setup projects etc and one without (and the
                // first one without is defined as the startup project).
                throwingException = true;
            }
            catch (Exception exception)
            {
                // Only exceptions whose type full name equals the compared string are handled like
                // ArgumentException; all others are rethrown.
                if (exception.GetType().FullName != (string)StringTable2.ReadFragment213300Len108())
                    throw;

                throwingException = true;
            }

            if (throwingException)
            {
                // Some projects throw an exception here.
                // Instead, use the only known Configuration if there is exactly one.
                if (configurationManager.Count == 1)
                {
                    EnvDTE.Configuration target = null;
                    IEnumerator enumerator = configurationManager.GetEnumerator();
                    try
                    {
                        if (enumerator.MoveNext())
                        {
                            EnvDTE.Configuration current = (EnvDTE.Configuration)(enumerator.Current);
                            target = current;
                        }
                    }
                    finally
                    {
                        IDisposable disposable;
                        if ((disposable = (enumerator as IDisposable)) != null)
                        {
                            disposable.Dispose();
                        }
                    }
                    // An empty enumeration despite a count of 1 falls back to the environment
                    // architecture.
                    if (target == null) return ArchitectureDetector.GetArchitectureFromEnvironment();
                    activeConfiguration = target;
                }
                else
                {
                    return ArchitectureDetector.GetArchitectureFromEnvironment();
                }
            }
            try
            {
                Properties properties = activeConfiguration.Properties;
                if (properties != null)
                {
                    // The platform target is cast to string. Values matching none of the three
                    // compared strings fall through to the environment architecture.
                    string platformTarget = (string)(properties.Item(StringTable2.ReadFragment21828Len28()).Value);
                    if (platformTarget == (string)StringTable2.ReadFragment16448Len6())
                    {
                        return ProcessorArchitecture.X86;
                    }
                    if (platformTarget == (string)StringTable2.ReadFragment82084Len6())
                    {
                        return ProcessorArchitecture.Amd64;
                    }
                    if (platformTarget == (string)StringTable2.ReadFragment246872Len8())
                    {
                        return ProcessorArchitecture.IA64;
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException comException)
            {
                log.Warn(StringTable2.ReadFragment211972Len184(), comException);
            }
            catch (ArgumentException argumentException)
            {
                log.Warn(StringTable2.ReadFragment211972Len184(), argumentException);
            }
            catch (System.Runtime.InteropServices.InvalidOleVariantTypeException invalidOleVariantTypeException)
            {
                log.Warn(StringTable2.ReadFragment211972Len184(), invalidOleVariantTypeException);
            }
            // This is also reached after the logged property errors, so the method always returns
            // an architecture.
            return ArchitectureDetector.GetArchitectureFromEnvironment();
        }

        public LanguageSelection? StoredLanguage
        {
            get
            {
                var currentValue = ReadStoredByte((string)StringTable2.ReadFragment39102Len16());
                if (!currentValue.HasValue)
                    return null;
                return (LanguageSelection)currentValue.GetValueOrDefault();
            }
            set
            {
                // Assigning null throws InvalidOperationException from value.Value, so stored
                // settings cannot be cleared through this setter. Only the low byte of the enum
                // value is written.
                WriteStoredBytes(new[] { (byte)value.Value }, (string)StringTable2.ReadFragment39102Len16());
            }
        }

        public LanguageVersion? StoredLanguageVersion
        {
            get
            {
                var currentValue = ReadStoredByte((string)StringTable2.ReadFragment57900Len30());
                if (!currentValue.HasValue)
                    return null;
                return (LanguageVersion)currentValue.GetValueOrDefault();
            }
            set
            {
                // Only the low byte of the enum value is written, and the getter casts that byte
                // back. The enum values must therefore fit in 0 to 255 to round-trip.
                WriteStoredBytes(new[] { (byte)value.Value }, (string)StringTable2.ReadFragment57900Len30());
            }
        }

        public bool IsSolutionOpen
        {
            get
            {
                bool fileNameDefined;
                try
                {
                    // The solution counts as open when either its file name or the checked
                    // solution property is non-empty. A COMException counts as not open.
                    fileNameDefined = dte.Solution != null && (!String.IsNullOrEmpty(dte.Solution.FileName) || !String.IsNullOrEmpty((string)dte.Solution.Properties.Item(StringTable2.ReadFragment7264Len8()).Value));
                }
                catch(System.Runtime.InteropServices.COMException)
                {
                    fileNameDefined = false;
                }
                return fileNameDefined;
            }
        }

        /// <summary>
        /// Reads the first stored byte for the current Solution from isolated storage
        /// </summary>
        /// <param name="key">The key of the value associated with the current Solution</param>
        private byte? ReadStoredByte(string key)
        {
            var currentValue = ReadStoredBytes(key);
            // An empty array, whether from nothing stored or from a read failure, maps to null, so
            // the nullable settings report "not set".
            if (currentValue.Length == 0)
                return null;
            return currentValue[0];
        }

        /// <summary>
        /// Stores the specified bytes for the current Solution in isolated storage
        /// </summary>
        /// <param name="bytes">The bytes to be associated with the current Solution</param>
        /// <param name="key">The key of the value associated with the current Solution</param>
        private void WriteStoredBytes(byte[] bytes, string key)
        {
            IsolatedStorageFile isolatedStorageFile;
            using (isolatedStorageFile = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                IsolatedStorageFileStream isolatedStorageFileStream;
                // FileMode.Create truncates any previous file, so the stored value is replaced
                // rather than appended to. The file name is the key followed by the solution hash,
                // so each solution keeps separate values.
                using (isolatedStorageFileStream = OpenStream(key + SolutionHash, FileMode.Create, isolatedStorageFile))
                {
                    foreach (byte b in bytes)
                    {
                        isolatedStorageFileStream.WriteByte(b);
                    }
                }
            }
        }
        
        /// <summary>
        /// Retrieves the stored bytes for the current Solution from isolated storage
        /// </summary>
        /// <param name="key">The key of the value associated with the current Solution</param>
        /// <returns>The byte array previously set for the current solution</returns>
        private byte[] ReadStoredBytes(string key)
        {
            // The UI culture is switched for the duration of the read and restored in finally, on
            // success and on failure alike.
            CultureInfo savedCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo((string)StringTable2.ReadFragment94826Len10());
            try
            {
                IsolatedStorageFile isolatedStorageFile;
                using (isolatedStorageFile = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    IsolatedStorageFileStream isolatedStorageFileStream;
                    using (isolatedStorageFileStream = OpenStream(key + SolutionHash, FileMode.Open, isolatedStorageFile))
                    {
                        // The stream length is cast to int and read with a single Read call, so
                        // the returned array is sized to the file length.
                        int length = (int)isolatedStorageFileStream.Length;
                        byte[] bytes = new byte[length];
                        isolatedStorageFileStream.Read(bytes, 0, length);
                        return bytes;
                    }
                }
            }
            catch (Exception)
            {
                return new byte[0];
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = savedCulture;
            }
        }

        /// <summary>
        /// Creates a new <see cref="T:System.IO.IsolatedStorage.IsolatedStorageFileStream"/>, retrying a few times if the store is busy.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        /// <param name="fileMode">The file mode.</param>
        /// <param name="isolatedStorageFile">The isolated storage file.</param>
        private static IsolatedStorageFileStream OpenStream(string path, FileMode fileMode, IsolatedStorageFile isolatedStorageFile)
        {
            // The first attempt plus 4 retries gives at most 5 attempts with 100 ms between them,
            // so about 400 ms of waiting before the last IsolatedStorageException is rethrown.
            // Only that exception type is retried; any other exception ends the loop at once.
            int retries = 4;
            while (true)
            {
                try
                {
                    return new IsolatedStorageFileStream(path, fileMode, isolatedStorageFile);
                }
                catch (IsolatedStorageException)
                {
                    if (retries <= 0)
                    {
                        throw;
                    }
                    System.Threading.Thread.Sleep(100);
                }
                // The counter is decremented only after a failed attempt that slept, because a
                // successful attempt returns from inside the try.
                retries--;
            }
        }

        public bool InTheMiddleOfDebugging
        {
            get
            {
                EnvDTE.dbgDebugMode debugMode = dte.Debugger.CurrentMode;
                // Run mode and break mode both count as debugging; design mode does not.
                return debugMode == EnvDTE.dbgDebugMode.dbgRunMode || debugMode == EnvDTE.dbgDebugMode.dbgBreakMode;
            }
        }

        /// <summary>
        /// Gets the hash of the file name of the current solution
        /// (or of the startup project's file name if the solution has none)
        /// </summary>
        /// <value>The hash of the solution file name</value>
        public string SolutionHash
        {
            get
            {
                // When the solution has no file name, the startup project's file name is hashed
                // instead. GetStartupProject can throw InvalidOperationException here when a
                // startup project is named but not found, and that propagates to the settings read
                // and write.
                string filename = dte.Solution.FileName;
                if (string.IsNullOrEmpty(filename))
                {
                    Project startupProject = GetStartupProject();
                    // GetStartupProject is evaluated a second time to read FileName, so the
                    // project lookup runs twice.
                    filename = startupProject == null ? "" : GetStartupProject().FileName;                    
                }

                return HashText(filename);
            }
        }

        /// <summary>
        /// The setting counts as available only when the IDE option can be read as a bool.
        /// </summary>
        public bool SettingJustMyCodeAvailable { get => (GetJustMyCodeSetting() != null); }

        /// <summary>	
        /// Get the value of the "Just My Code" debugger option from the IDE,
        /// or null if it cannot be read.
        /// </summary>
        private bool? GetJustMyCodeSetting()
        {
            bool? result = null;
            try
            {
                EnvDTE.Properties p = dte.DTE.get_Properties((string)StringTable2.ReadFragment53378Len18(), (string)StringTable2.ReadFragment94282Len14());
                EnvDTE.Property prop = p.Item(StringTable2.ReadFragment208018Len32());
                // A value that is not a bool throws InvalidCastException and gives null, the same
                // as a missing option.
                result = (bool)prop.Value;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // Ignore result = null
            }
            catch (ArgumentException)
            {
                // Ignore result = null
            }
            catch (InvalidCastException)
            {
                // Ignore result = null
            }
            return result;
        }

        public bool JustMyCode
        {
            get
            {
                // EnvDTE dependent solution:
                var justMyCode = GetJustMyCodeSetting();
                if (justMyCode == null)
                {
                    // With no IDE value and no registry root, Just My Code reports false.
                    if (registryRoot == null) return false;

                    // No dependency on EnvDTE: read the setting from the registry instead
                    using (Microsoft.Win32.RegistryKey registryKeyDebugger = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryRoot + (string)StringTable2.ReadFragment207716Len114()))
                    {
                        if (registryKeyDebugger == null) return false;
                        int justMyCodeValue = (int)registryKeyDebugger.GetValue((string)StringTable2.ReadFragment206230Len36(), 0);
                        // Any registry value above 0 counts as on; 0 or a negative value counts as
                        // off.
                        justMyCode = justMyCodeValue > 0;
                    }
                }
                return justMyCode.Value;
            }
            set
            {
                // EnvDTE dependent solution:

                EnvDTE.Properties p = dte.DTE.get_Properties((string)StringTable2.ReadFragment53378Len18(), (string)StringTable2.ReadFragment94282Len14());
                EnvDTE.Property prop = p.Item(StringTable2.ReadFragment208018Len32());
                // The setter catches nothing, so a missing option or a failed write propagates to
                // the caller.
                prop.Value = value;
            }
        }

        /// <summary>
        /// Gets the active configuration for the startup project
        /// </summary>
        /// <returns>The <see cref="EnvDTE.Configuration"/>.</returns>
        private EnvDTE.Configuration GetActiveConfiguration() => GetStartupProject().ConfigurationManager.ActiveConfiguration;

        public bool UseVsHost
        {
            get
            {
                bool useHost;
                try
                {
                    EnvDTE.Property prop = GetActiveConfiguration().Properties.Item(StringTable2.ReadFragment205642Len38());
                    useHost = (bool)prop.Value;
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    // Not the right project type, no property will exist
                    useHost = false;
                }
                catch (ArgumentException)
                {
                    // Not the right project type, no property will exist
                    useHost = false;
                }
                catch (NullReferenceException)
                {
                    // Not the right project type, no property will exist
                    useHost = false;
                }
                catch (InvalidOperationException)
                {
                    // Not the right project type, no property will exist
                    useHost = false;
                }
                catch (NotImplementedException)
                {
                    // Not the right project type, no property will exist
                    useHost = false;
                }
                catch (System.Reflection.TargetInvocationException)
                {
                    // Not the right project type, no property will exist
                    useHost = false;
                }
                return useHost;
            }
            set
            {
                try
                {
                    EnvDTE.Configuration config =  GetActiveConfiguration();
                    // A failed write is ignored, so the setting may stay unchanged with no sign to
                    // the caller.
                    if (config != null)
                        config.Properties.Item(StringTable2.ReadFragment205642Len38()).Value = value;
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                }
                catch (ArgumentException)
                {
                }
                catch (NullReferenceException)
                {
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        public bool IsWebSite
        {
            get {
                var isWebSite = false;
                // The walk visits every project; any one web site project makes the result true.
                ForEachProject((project) => {
                    try
                    {
                        if (project.Object is VsWebSite.VSWebSite) isWebSite = true;
                    }
                    catch (NotImplementedException)
                    {
                        // Not supported for this project type
                    }
                    catch (System.Runtime.InteropServices.SEHException)
                    {
                        // Triggered by projects with no object
                    }
                });
                return isWebSite;
            }
        }

        private static string GetVariableName(int index, string suffix, bool source)
        {
            // A variable name is a fixed prefix, then the decimal index, then a marker for the
            // source or target side, then the field suffix. Index 3 on the source side therefore
            // gives a different name from index 3 on the target side.
            return (string)StringTable2.ReadFragment1146Len18() + index + (source ? (string)StringTable2.ReadFragment24030Len12() : (string)StringTable2.ReadFragment91080Len22()) + suffix;
        }

        public IDictionary<AssemblyReference, AssemblyReference> SavedMappings
        {
            get
            {
                // Load up any current saved mappings for this solution
                EnvDTE.Solution solution = dte.Solution;
                EnvDTE.Globals globals = solution.Globals;

                var toReturn = new Dictionary<AssemblyReference, AssemblyReference>();

                // Pairs are read from index 0 up to the first index whose source location variable
                // does not exist or is not persisted. A gap in the numbering therefore hides every pair stored after
                // it.
                for (var index = 0; globals.get_VariableExists(GetVariableName(index, (string)StringTable2.ReadFragment28734Len16(), true)) && globals.get_VariablePersists(GetVariableName(index, (string)StringTable2.ReadFragment28734Len16(), true)); index++)
                {
                    // The lambda captures the loop variable index but is called right away within
                    // the same pass, so each read uses the current pair's index. Storing the
                    // retriever for later would make it read whatever index holds by then.
                    GetterFactory createValueRetriever = source => suffix => (string)(object)globals.get_VariableValue(GetVariableName(index, suffix, source));

                    var createStrongRetriever = createValueRetriever(true);
                    // Source
                    string strongLocation = createStrongRetriever((string)StringTable2.ReadFragment28734Len16());
                    string strongName = createStrongRetriever((string)StringTable2.ReadFragment2572Len8());
                    string strongVersion = createStrongRetriever((string)StringTable2.ReadFragment13988Len14());
                    string strongPublicKey = createStrongRetriever((string)StringTable2.ReadFragment217308Len24());
                    var strongReference = new AssemblyReference(strongLocation, strongPublicKey, strongName, strongVersion);

                    var createWeakRetriever = createValueRetriever(false);
                    // Target
                    string weakLocation = createWeakRetriever((string)StringTable2.ReadFragment28734Len16());
                    string weakName = createWeakRetriever((string)StringTable2.ReadFragment2572Len8());
                    string weakVersion = createWeakRetriever((string)StringTable2.ReadFragment13988Len14());
                    string weakPublicKey = createWeakRetriever((string)StringTable2.ReadFragment217308Len24());
                    var weakReference = new AssemblyReference(weakLocation, weakPublicKey, weakName, weakVersion);

                    // Dictionary.Add throws ArgumentException if two stored pairs have equal
                    // source references, so stored sources must be distinct under
                    // AssemblyReference equality.
                    toReturn.Add(strongReference, weakReference);
                }
                return toReturn;
            }
            set
            {
                EnvDTE.Solution solution = dte.Solution;
                EnvDTE.Globals globals = solution.Globals;

                // Remove any previous matching solution name pairs
                for (int existingIndex = 0; globals.get_VariableExists(GetVariableName(existingIndex, (string)StringTable2.ReadFragment28734Len16(), true)); existingIndex++)
                {
                    // The deleter captures existingIndex and is called at once, so it always acts
                    // on the pair for the current pass.
                    SuffixActionFactory createDeleter = (source) => suffix =>
                    {
                        globals.set_VariablePersists(GetVariableName(existingIndex, suffix, source), false);
                    };

                    var createStrongDeleter = createDeleter(true);
                    createStrongDeleter((string)StringTable2.ReadFragment28734Len16());
                    createStrongDeleter((string)StringTable2.ReadFragment2572Len8());
                    createStrongDeleter((string)StringTable2.ReadFragment13988Len14());
                    createStrongDeleter((string)StringTable2.ReadFragment217308Len24());

                    var createWeakDeleter = createDeleter(false);
                    createWeakDeleter((string)StringTable2.ReadFragment28734Len16());
                    createWeakDeleter((string)StringTable2.ReadFragment2572Len8());
                    createWeakDeleter((string)StringTable2.ReadFragment13988Len14());
                    createWeakDeleter((string)StringTable2.ReadFragment217308Len24());
                }

                // Save new matching solution name pairs
                int index = 0;
                // Pairs are numbered 0, 1, 2 and so on in enumeration order. This keeps them
                // contiguous, which is what the getter needs to find all of them.
                foreach (var mapping in value)
                {
                    // The setter captures index, which is incremented only after both sides are
                    // written. Both the source and target variables of one mapping therefore share
                    // the same number.
                    SetterFactory createValueSetter = (source) => (suffix, setValue) => 
                    {
                        string variableName = GetVariableName(index, suffix, source);
                        globals.set_VariableValue(variableName, setValue);
                        globals.set_VariablePersists(variableName, true);
                    };

                    var saveStrongMapping = createValueSetter(true);
                    saveStrongMapping((string)StringTable2.ReadFragment28734Len16(), mapping.Key.Location);
                    saveStrongMapping((string)StringTable2.ReadFragment2572Len8(), mapping.Key.Name);
                    saveStrongMapping((string)StringTable2.ReadFragment13988Len14(), mapping.Key.Version);
                    saveStrongMapping((string)StringTable2.ReadFragment217308Len24(), mapping.Key.StrongName);

                    var saveWeakMapping = createValueSetter(false);
                    saveWeakMapping((string)StringTable2.ReadFragment28734Len16(), mapping.Value.Location);
                    saveWeakMapping((string)StringTable2.ReadFragment2572Len8(), mapping.Value.Name);
                    saveWeakMapping((string)StringTable2.ReadFragment13988Len14(), mapping.Value.Version);
                    saveWeakMapping((string)StringTable2.ReadFragment217308Len24(), mapping.Value.StrongName);

                    index++;
                }
            }
        }

        private static readonly log4net.ILog log;
        private readonly DTE2 dte;
        private readonly IGacLocationFinder gacLocationFinder;
        private readonly Adapters.IReferenceResolver referenceResolver;
        private readonly IEqualityComparer<ZalriLio.Reflector.Addin.Engine.AssemblyReference> referenceComparer;
        private readonly string registryRoot;

        private delegate System.Action<string> SuffixActionFactory(bool source);
        private delegate void SuffixValueSetter(string suffix, string value);
        private delegate VsIntegrationEngine.SuffixValueSetter SetterFactory(bool source);
        private delegate string SuffixValueGetter(string suffix);
        private delegate VsIntegrationEngine.SuffixValueGetter GetterFactory(bool source);
    }
}
