/*
 * Declares, as contracts only, what an IDE add-in asks of its assembly back end. This covers which
 * assemblies the open solution references, language, debugging and solution settings, regenerating
 * an assembly with its satellites, jumping to definitions, symbol search paths and cached PDBs. It
 * also covers an internal engine that holds a set of assemblies, produces a ReferenceGroup for one
 * assembly per call with cancellation and progress, and starts or stops regeneration. Its own
 * small delegates and a COM service-provider interface sit alongside.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Adapters;
using AssemblyCaching;
using ZalriLio.Reflector.Tools;
using Reflector;

namespace ZalriLio.Reflector.Addin.Engine
{
    /// <summary>
    /// Because these Action types are declared in this namespace, they take precedence here over
    /// System's generic Action of the same arity. ProcessProjectReferences below therefore takes
    /// this two-argument delegate, not System.Action.
    /// </summary>
    public delegate void Action<Ta, Tb>(Ta a, Tb b);
    public delegate void Action<Ta, Tb, Tc>(Ta a, Tb b, Tc c);
    public delegate bool NameFilterFunc(string name);

    public interface IIntegrationEngine
    {
        ICollection<AssemblyReference> GetReferencedAssemblies();
        ICollection<AssemblyReference> GetDirectlyReferencedAssemblies();
        FrameworkLanguageSelection StartupFrameworkLanguageSelection { get; }
        /// <summary>
        /// Nullable, so null is a third state apart from Automatic and Manual;
        /// StoredLanguageVersion works the same way.
        /// </summary>
        LanguageSelection? StoredLanguage { get; set; }
        LanguageVersion? StoredLanguageVersion { get; set; }
        bool InTheMiddleOfDebugging { get; }
        string SolutionHash { get; }
        bool JustMyCode { get; set; }
        bool SettingJustMyCodeAvailable { get; }
        bool UseVsHost { get; set; }
        bool IsWebSite { get; }
        bool IsSolutionOpen { get; }
        IDictionary<AssemblyReference, AssemblyReference> SavedMappings { get; set; }

        void ProcessProjectReferences(EnvDTE.Project project, Action<AssemblyReference, ProcessorArchitecture> action, ProcessProjectReferencesOptions options);
    }

    internal interface IAssemblyRegenerator
    {
        string RegenerateAssemblyAndSatelliteAssemblies(string target, string outputDirectory,
                                                        ZalriLio.Reflector.Debugger.Engine.Util.HashSet<string> additionalSearchDirectories);
    }

    internal interface IDefinitionJumper
    {
        void Reset();
        void SetEnabled(bool enabled);
        void RunWithCallbacks(ThreadStart onSuccess, ThreadStart onFailure);
        bool IsReady();
        bool CanJump();

        void SetAutoJump(bool enabled);

        bool TryJumpTo(string filename);
        void JumpToDefinition(string namespaceName, string typeName);
    }

    public interface ISymbolPathEngine
    {
        bool Available { get; }

        void SetSymbolSearchPath(string path);

        void UnSetSymbolSearchPath(string path);

        void DeleteClashingCachedPdbs(ICollection<AssemblyReference> selectedAssemblies);
    }

    /// <summary>
    /// ComImport marks this as a view of an existing COM interface. The GUID must match that
    /// interface, and members must keep their order because order fixes each vtable slot.
    /// </summary>
    [ComImport]
    [Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IComServiceProvider
    {
        /// <summary>
        /// The result arrives as a raw IntPtr, so the caller holds a COM reference. With the
        /// default PreserveSig setting, a failing HRESULT becomes an exception rather than a return
        /// value.
        /// </summary>
        void QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject);
    }

    #region Implementation

    internal interface IEngine
    {
        void Initialize();

        bool ContainsAssembly(AssemblyReference assemblyReference);

        ICollection<AssemblyReference> FilterAssemblies(ICollection<AssemblyReference> assemblies);
        bool RemoveAssembly(AssemblyReference assemblyReference);
        void AddAssembly(AssemblyReference assemblyReference);

        void ClearAssemblies();

        ReferenceGroup DecompileAssembly(AssemblyReference assemblyReference, IHostContext hostContext, FrameworkLanguageSelection frameworkLanguageSelection, CancelToken cancelToken, EventHandler<ProgressEventArgs> progressHandler, ProFeatureMode proFeatureMode);

        long CacheSize();

        IEnumerable<string> GetAssemblyNames();
        IEnumerable<string> GetSearchDirectories();
        IEnumerable<string> GetDependencyNames();
        string ResolvePath(string path);

        void AddProgressHandler(EventHandler handler);

        void StartRegeneration();
        void StopRegeneration();
    }

    #endregion
}
