/*
 * Works out which selected assemblies need regenerating, shows a modal RegenerationDialog for
 * them, regenerates each one on a thread pool, and reports the original-to-regenerated mapping to
 * subscribers. The constructor filters the candidates. Start either opens the dialog or calls the
 * handlers at once with an empty map. When the dialog raises RegenerationRequested,
 * RegenerateAssemblies queues one pool task per assembly, and each task posts its result and a
 * pending-count decrement back to shellForm's thread. CheckForRegenerationCompletion runs after
 * every decrement; once the count reaches zero, it closes the dialog and either calls the
 * AddMappingsMade handlers or reports the recorded failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Adapters;
using Annotations;
using App.Resources;
using AppSupport;
using AssemblyCaching;
using LoggingSupport;
using log4net;
using ns28;
using ns31;
using ns42;
using ReflectorCustomDialog.FeatureReporting;
using ZalriLio.Reflector.Addin.Gui;
using ZalriLio.Reflector.Addin.Engine;
using ZalriLio.Shared.Utils.Threading;
using UsageReporting;
using Util = ZalriLio.Reflector.Debugger.Engine.Util;

namespace DebuggerIntegration
{
    internal class RegenerationController
    {
        private static readonly ILog log = LogService2.GetLogger(StringTable2.TextAt29932Len100());

        private readonly Form3 shellForm;
        private RegenerationDialog regenerationDialog;
        private readonly ConfigurableThreadPool regenerationThreadPool;
        private readonly IIntegrationEngine integrationEngine;
        private readonly CancelToken cancelToken;
        private readonly IList<AssemblyReference> assembliesToRegenerate;
        private readonly Dictionary<string, string> locationsAndOwningFiles;
        /// <summary>
        /// Counts queued pool tasks whose decrement has not yet run on the UI thread; completion is
        /// only evaluated when it reaches zero.
        /// </summary>
        private volatile int regenerationsPending;
        /// <summary>
        /// True when the constructor kept at least one assembly; Start uses it to choose between
        /// showing the dialog and reporting an empty mapping.
        /// </summary>
        private readonly bool AssembliesRequireRegenerating;
        private Exception regenerationException;
        private AssemblyReference regenerationTarget;
        /// <summary>
        /// Guards regenerationException and regenerationTarget, which pool threads write; if
        /// several tasks fail, the last one to take the lock decides what the user is shown.
        /// </summary>
        private readonly object regenerationFailureLock = new object();
        /// <summary>
        /// Maps each original reference to its regenerated copy; it is only written on shellForm's
        /// thread through BeginInvoke.
        /// </summary>
        Dictionary<AssemblyReference, AssemblyReference> regeneratedAssemblies;
        MappingsMadeHandler assembliesMappedHandler;

        public delegate void MappingsMadeHandler(IDictionary<AssemblyReference, AssemblyReference> mappingsMade);

        /// <summary>
        /// Keeps only candidates that are not already regenerated, are selected in the form and
        /// have a normalized location that parses. If two kept candidates share an owning file,
        /// DuplicateNameException is thrown and construction fails.
        /// </summary>
        public RegenerationController(Form3 form, ConfigurableThreadPool configurableThreadPool, IIntegrationEngine integration, IEnumerable<AssemblyReference> enumerable, IEngine engine, CancelToken cancelToken, IReferenceResolver referenceResolver)
        {
            shellForm = form;
            regenerationThreadPool = configurableThreadPool;
            integrationEngine = integration;
            this.cancelToken = cancelToken;
            assembliesToRegenerate = new List<AssemblyReference>();
            locationsAndOwningFiles = new Dictionary<string, string>();
            foreach (AssemblyReference candidate in enumerable)
            {
                if (engine.IsAlreadyRegenerated(candidate)) continue;
                if (!form.SelectedItems.Contains(candidate)) continue;

                string normalizedLocation = referenceResolver.NormalizeLocation(candidate.Location);
                if (!AssemblyReference.ParseDisplayName(normalizedLocation, out var owningFile, out _, out var locationInGac)) continue;
                if (locationsAndOwningFiles.ContainsKey(owningFile)) throw new DuplicateNameException(string.Format(Messages.TwoFrameworkDirectoriesContainFile(), owningFile));
                assembliesToRegenerate.Add(candidate);
                locationsAndOwningFiles.Add(owningFile, locationInGac);
            }
            if (assembliesToRegenerate.Count == 0)
            {
                assembliesToRegenerate.Clear();
                locationsAndOwningFiles.Clear();
                AssembliesRequireRegenerating = false;
            }
            else
                AssembliesRequireRegenerating = true;
        }

        private static string GetLowercaseFileNameOf(string path)
        {
            string fileName = Path.GetFileName(path);
            return fileName.ToLowerInvariant();
        }

        /// <summary>
        /// Both helpers lowercase their result so paths differing only in case become one string;
        /// for example, C:\Libs\A.dll and c:\libs\B.dll both yield c:\libs.
        /// </summary>
        private static string GetDirectoryOf(string path)
        {
            string directory = Path.GetDirectoryName(path);
            return directory.ToLowerInvariant();
        }

        [FeatureUsage]
        public void Start()
        {
            // With nothing to regenerate, the dialog is never shown and subscribers are still
            // called, with an empty map.
            ReflectorUsageReporter.FeatureUsed(242u);
            if (AssembliesRequireRegenerating)
            {
                regenerationDialog = new RegenerationDialog(assembliesToRegenerate, DevPathManager.GetDevPathState(), ConfirmAndEnableDevPath);
                regenerationDialog.RegenerationRequested += RegenerateAssemblies;
                regenerationDialog.ShowDialog(shellForm);
            }
            else
                OnAssembliesMapped(new Dictionary<AssemblyReference, AssemblyReference>());
        }

        /// <summary>
        /// Passed to the dialog as its DevPathSetter; it returns false if the user cancels the
        /// warning, otherwise the result of EnableDevPath, which the dialog uses to enable
        /// Regenerate.
        /// </summary>
        private bool ConfirmAndEnableDevPath()
        {
            if (new AboutToSetDevPathWarning().ShowDialog(regenerationDialog) == DialogResult.Cancel)
                return false;
            return DevPathLauncher.EnableDevPath();
        }

        /// <summary>
        /// Runs when the dialog raises RegenerationRequested and returns once every task is queued;
        /// the outcome is handled later by CheckForRegenerationCompletion.
        /// </summary>
        private void RegenerateAssemblies()
        {
            var assemblyRegenerator = new AssemblyRegenerator();
            // Created fresh on each run, so a repeated request starts with no mappings.
            regeneratedAssemblies = new Dictionary<AssemblyReference, AssemblyReference>();

            var loadedFilenames = new Util.HashSet<string>();
            foreach (AssemblyReference loadedAssembly in assembliesToRegenerate)
            {
                loadedFilenames.Add(GetLowercaseFileNameOf(loadedAssembly.Location));
            }

            // Directories offered for dependency lookup: those of every engine-referenced assembly
            // that has a location, plus those of the targets. One set is shared by all tasks.
            var referencedDirectories = new Util.HashSet<string>();
            foreach (AssemblyReference referencedAssembly in integrationEngine.GetReferencedAssemblies())
            {
                if (referencedAssembly.Location != null)
                    referencedDirectories.Add(GetDirectoryOf(referencedAssembly.Location));
            }
            foreach (AssemblyReference loadedAssembly in assembliesToRegenerate)
            {
                referencedDirectories.Add(GetDirectoryOf(loadedAssembly.Location));
            }

            // Set before queuing so that the count covers every task that will post a decrement.
            regenerationsPending = assembliesToRegenerate.Count;
            foreach (AssemblyReference assembly in assembliesToRegenerate)
            {
                regenerationDialog.SetStatus(assembly, ProgressStatus.Pending);
                // Each task posts its decrement whether it succeeded, failed or was skipped, so
                // every queued task lowers the count exactly once.
                regenerationThreadPool.BeginInvoke(new MethodInvoker(delegate
                                                        {
                                                            try
                                                            {
                                                                string outputDirectory = TempFolders.GetCommonDataFolder();
                                                                RegenerateAssemblyAndUpdateMappingsThreaded(assembly, assemblyRegenerator,
                                                                                            referencedDirectories, outputDirectory);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                log.Warn(StringTable2.TextAt27756Len66() + assembly, ex);
                                                                regenerationDialog.SetStatusAnyThread(assembly, ProgressStatus.Failed);
                                                                // Cancelling makes tasks that have not yet reached
                                                                // their IsCancelled check return without
                                                                // regenerating.
                                                                cancelToken.Cancel();
                                                                lock (regenerationFailureLock)
                                                                {
                                                                    this.regenerationException = ex;
                                                                    this.regenerationTarget = assembly;
                                                                }
                                                            }
                                                            // Posted after the task's own mapping write, so
                                                            // shellForm's queue applies that mapping before this
                                                            // decrement and the completion check sees it.
                                                            shellForm.BeginInvoke(new MethodInvoker(delegate
                                                                                                    {
                                                                                                        regenerationsPending--;
                                                                                                        CheckForRegenerationCompletion();
                                                                                                    }));
                                                        }));
            }
            // While tasks are outstanding this returns at once; the call that completes the batch
            // comes from the last posted decrement.
            CheckForRegenerationCompletion();
        }

        /// <summary>
        /// The batch succeeds only if every target has a mapping. A task skipped after cancellation
        /// leaves no mapping, so the whole batch counts as failed.
        /// </summary>
        private void CheckForRegenerationCompletion()
        {
            if (regenerationsPending != 0) return;

            bool regenerationSucceeded = true;
            using (var enumerator = assembliesToRegenerate.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var target = enumerator.Current;
                    if (!regeneratedAssemblies.ContainsKey(target))
                    {
                        regenerationSucceeded = false;
                        break;
                    }
                }
            }

            regenerationDialog.Close();
            if (regenerationSucceeded)
            {
                // The debugging notice appears first, but the mappings are still passed to the
                // handlers afterwards.
                if (integrationEngine.InTheMiddleOfDebugging)
                    MessageBoxHelper.Show(shellForm, DialogMessages.CannotShowDotNetSource());
                OnAssembliesMapped(regeneratedAssemblies);
                return;
            }
            // A failed batch with no stored exception, such as one where tasks were only skipped
            // because the token was cancelled, closes without any message.
            if (regenerationException == null)
            {
                return;
            }
            // A UserFacingException's message is shown as it is; any other exception gets a Yes/No
            // prompt, and Yes opens the full error display.
            if (regenerationException is UserFacingException)
            {
                MessageBoxHelper.Show(shellForm, DialogMessages.CannotShowDotNetSourceBecauseOfProblem(), regenerationTarget.Name, regenerationException.Message);
                return;
            }
            var answer = MessageBoxHelper.Show(shellForm, DialogMessages.CannotShowDotNetSourceBecauseException(), regenerationTarget.Name, regenerationException.Message, MessageBoxButtons.YesNo);
            if (answer != DialogResult.Yes) return;
            Form1.ShowError(shellForm, log, regenerationException);
        }

        /// <summary>
        /// Lock-free add. Delegate.Combine builds a new delegate from the value that was read, and
        /// CompareExchange stores it only if the field still holds that value; otherwise the loop
        /// retries with the newer handler.
        /// </summary>
        public void AddMappingsMade(MappingsMadeHandler handler)
        {
            MappingsMadeHandler currentHandler = assembliesMappedHandler;
            MappingsMadeHandler previousHandler;
            do
            {
                previousHandler = currentHandler;
                MappingsMadeHandler combinedHandler = (MappingsMadeHandler) Delegate.Combine(previousHandler, handler);
                currentHandler = System.Threading.Interlocked.CompareExchange(ref assembliesMappedHandler, combinedHandler, previousHandler);
            } while (currentHandler != previousHandler);
        }
        
        private void OnAssembliesMapped(IDictionary<AssemblyReference, AssemblyReference> mappingsMade)
        {
            // Copied to a local so that the null check and the call use the same delegate even if
            // a handler is added in between.
            var assembliesMappedHandler = this.assembliesMappedHandler;
            if (assembliesMappedHandler != null)
                assembliesMappedHandler(mappingsMade);
        }
        
        [FeatureUsage]
        private void RegenerateAssemblyAndUpdateMappingsThreaded(AssemblyReference assembly, IAssemblyRegenerator assemblyRegenerator, Util.HashSet<string> referencedDirectories, string outputDirectory)
        {
            // Runs on a pool thread. Exceptions from regeneration propagate to the catch in
            // RegenerateAssemblies, which marks the row Failed.
            ReflectorUsageReporter.FeatureUsed(243u);
            if (cancelToken.IsCancelled()) return;
            regenerationDialog.SetStatusAnyThread(assembly, ProgressStatus.Regenerating);
            string regeneratedLocation = assemblyRegenerator.RegenerateAssemblyAndSatelliteAssemblies(assembly.Location, outputDirectory, referencedDirectories);
            // The mapping write is posted to shellForm's thread, where
            // CheckForRegenerationCompletion reads the dictionary. The new reference keeps the
            // name and version and takes the regenerated location.
            shellForm.BeginInvoke(new MethodInvoker(delegate { regeneratedAssemblies[assembly] = new AssemblyReference(regeneratedLocation, assembly.Name, assembly.Version); }));
            regenerationDialog.SetStatusAnyThread(assembly, ProgressStatus.Regenerated);
        }
        
        /// <summary>
        /// Adapts the dialog's EventHandler signature to the parameterless overload.
        /// </summary>
        void RegenerateAssemblies(object sender, EventArgs e)
        {
            RegenerateAssemblies();
        }
    }
}
