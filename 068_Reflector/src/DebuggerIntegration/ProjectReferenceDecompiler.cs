using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using VSLangProj;
using log4net;
using ZalriLio.Reflector.Addin.Engine;
using ZalriLio.Reflector.Addin.Gui;
using ZalriLio.Shared.Utils.Threading;
using ReflectorCustomDialog.FeatureReporting;
using Commands;
using Adapters;
using RichTextFormatting;
using AssemblyCaching;
using LocalizedResources;
using LoggingSupport;
using App.Resources;
using Annotations;
using ns31;

namespace DebuggerIntegration
{
    internal class ProjectReferenceDecompiler : IIntegrationCommand
    {
        private static readonly ILog s_Logger = LogService2.GetLogger((string)StringTable2.ReadFragment162838Len108());
        private static readonly Image s_Icon = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream((string)StringTable2.ReadFragment79188Len98()));

        private readonly DTE2 dte;
        private readonly CommandRegistry commandRegistry;
        private readonly IReferenceResolver referenceResolver;
        private readonly IEngine engine;
        private readonly IIntegrationCommand secondaryCommand;
        private readonly IIntegrationEngine integrationEngine;
        private readonly IWin32Window win32Window;

        /// <summary>
        /// This is the delegate type used both for posting work to the progress form's thread and
        /// for queuing pool jobs.
        /// </summary>
        private delegate void WorkerCallback();

        public CommandState Status
        {
            get
            {
                // With the default edition value, the command is enabled without checking the
                // selection; Run then simply does nothing if no locations are found.
                if (LicenceManager.Edition == default(Edition2))
                {
                    return CommandState.Enabled;
                }
                // The Standard edition always gets Disabled. Other editions are enabled only when
                // at least one selected reference is not already loaded.
                if (LicenceManager.Edition != Edition2.Standard)
                {
                    List<string> locations = this.GetSelectedReferenceLocations();
                    if (locations != null && locations.Count > 0)
                    {
                        this.RemoveLoadedAssemblies(locations);
                        if (locations.Count > 0)
                        {
                            return CommandState.Enabled;
                        }
                    }
                }
                return CommandState.Disabled;
            }
        }

        [FeatureUsage]
        public void Run()
        {
            // Usage is counted even when every selected assembly turns out to be loaded already.
            ReflectorUsageReporter.FeatureUsed(240u);
            List<string> locations = this.GetSelectedReferenceLocations();
            if (locations != null)
            {
                this.RemoveLoadedAssemblies(locations);
                if (locations.Count > 0)
                {
                    this.DecompileReferences(locations);
                }
            }
        }

        /// <summary>
        /// Locations are matched by exact string equality against the paths the engine reports for
        /// its loaded assemblies.
        /// </summary>
        private void RemoveLoadedAssemblies(List<string> locations)
        {
            foreach (string assembly in this.engine.GetLoadedAssemblies())
            {
                locations.Remove(this.engine.GetAssemblyLocation(assembly));
            }
        }

        private void DecompileReferences(IEnumerable<string> locations)
        {
            try
            {
                // If the engine refuses to start a transaction, the user sees a message and no
                // work is queued.
                this.engine.BeginTransaction();
            }
            catch (TransactionStateException)
            {
                MessageBoxHelper.Show(this.win32Window, ResourceStrings.GetLabelText());
                return;
            }

            // This flag is shared by both callbacks and is set only by the completion callback,
            // after EndTransaction.
            bool isDecompileComplete = false;
            AssemblyViewDecompileProgress progressView = new AssemblyViewDecompileProgress(
                delegate(int value)
                {
                    this.engine.EndTransaction();
                    isDecompileComplete = true;
                },
                this.OnSecondaryAction);
            // Blocking the close until completion means the form cannot be dismissed while the
            // transaction is still open.
            progressView.FormClosing += delegate(object sender, FormClosingEventArgs e)
            {
                if (!isDecompileComplete)
                {
                    e.Cancel = true;
                }
            };
            // Show is modeless and returns at once, so the jobs below are queued while the form is
            // already on screen.
            progressView.Show(this.win32Window);

            List<AssemblyReference> references = new List<AssemblyReference>();
            foreach (string location in locations)
            {
                // All references are built on the calling thread before any worker starts, so the
                // form and the workers see the same list.
                references.Add(AssemblyReferenceFactory.Create(location, this.referenceResolver));
            }
            // ShowReferences is posted to the form's thread rather than called directly.
            progressView.BeginInvoke(new WorkerCallback(delegate
            {
                progressView.ShowReferences(references);
            }));

            // There is one worker per processor, at below-normal priority. References beyond that
            // wait their turn in the pool, and unhandled worker exceptions are shown over the
            // progress form.
            ConfigurableThreadPool pool = new ConfigurableThreadPool(Environment.ProcessorCount, ThreadPriority.BelowNormal);
            pool.AddUnhandledExceptionHandler(delegate(object sender, UnhandledExceptionEventArgs e)
            {
                Form1.ShowError(progressView, s_Logger, e.ExceptionObject as Exception);
            });
            foreach (AssemblyReference reference in references)
            {
                // A per-iteration copy makes each queued delegate capture its own reference rather
                // than a shared loop variable.
                AssemblyReference current = reference;
                pool.Invoke(new WorkerCallback(delegate
                {
                    this.DecompileReference(progressView, current);
                }));
            }
        }

        private void DecompileReference(AssemblyViewDecompileProgress progressView, AssemblyReference reference)
        {
            List<AssemblyReference> references = new List<AssemblyReference> { reference };
            if (this.engine.FindCachedAssemblies(references).Count == 0)
            {
                // succeeded stays false if DoWithErrorHandling catches one of the two listed
                // exception types, and the status then becomes Failed.
                bool succeeded = false;
                Form1.DoWithErrorHandling(s_Logger, progressView, new MethodInvoker(delegate
                {
                    using (IHostContext host = new ServiceHost())
                    {
                        this.engine.DecompileAssembly(
                            reference,
                            host,
                            this.integrationEngine.StartupFrameworkLanguageSelection,
                            progressView.GetCancelToken(),
                            delegate(object sender, ProgressEventArgs e)
                            {
                                // Progress updates are skipped while the form has no window
                                // handle, since BeginInvoke needs one.
                                if (progressView.IsHandleCreated)
                                {
                                    progressView.BeginInvoke(new WorkerCallback(delegate
                                    {
                                        progressView.SetProgress(reference, e.Percentage);
                                    }));
                                }
                            },
                            LicenceManager.EnableProFeatures ? ProFeatureMode.Enabled : ProFeatureMode.Disabled);
                    }
                    // A cancelled run counts as not succeeded here, while the posted status below
                    // tells cancellation apart from failure.
                    succeeded = !progressView.GetCancelToken().IsCancelled();
                }), new Type[] { typeof(ZalriLio.Reflector.Debugger.Engine.PdbFile.GeneratorException), typeof(EngineException) });

                progressView.BeginInvoke(new WorkerCallback(delegate
                {
                    if (!progressView.GetCancelToken().IsCancelled())
                    {
                        progressView.SetStatus(reference, succeeded ? ProgressStatus.Completed : ProgressStatus.Failed);
                    }
                    else
                    {
                        progressView.SetStatus(reference, ProgressStatus.Cancelled);
                    }
                    progressView.UpdateOverallProgress();
                }));
                return;
            }

            progressView.BeginInvoke(new WorkerCallback(delegate
            {
                progressView.SetStatus(reference, ProgressStatus.GotFromCache);
                progressView.UpdateOverallProgress();
            }));
        }

        private List<string> GetSelectedReferenceLocations()
        {
            EnvDTE.Project lastProject = null;
            // If the hierarchy window's object is not a UIHierarchy, nothing is gathered and null
            // is returned.
            UIHierarchy hierarchy = this.dte.DTE.Windows.Item(StringTable2.ReadFragment43376Len76()).Object as UIHierarchy;
            if (hierarchy != null)
            {
                // Selected items that are not project references are skipped, so a mixed selection
                // gathers only the references.
                object[] selectedItems = hierarchy.SelectedItems as object[];
                if (selectedItems != null && selectedItems.Length > 0)
                {
                    List<string> locations = new List<string>();
                    foreach (object selectedItem in selectedItems)
                    {
                        UIHierarchyItem item = selectedItem as UIHierarchyItem;
                        if (item == null)
                        {
                            continue;
                        }
                        Reference reference = item.Object as Reference;
                        if (reference == null)
                        {
                            continue;
                        }
                        EnvDTE.Project project = reference.ContainingProject;
                        // The first pass collects the location of just this selected reference,
                        // and the architecture argument is ignored.
                        this.integrationEngine.ProcessProjectReferences(
                            project,
                            (assemblyReference, architecture) => locations.Add(assemblyReference.Location),
                            new ProcessProjectReferencesOptions { References = new Reference[] { reference } });
                        // lastProject tracks only the previous reference's project. Selecting
                        // references of projects A, B, A runs the name-filtered pass three times
                        // and can add the same location more than once.
                        if (lastProject != project)
                        {
                            lastProject = project;
                            this.integrationEngine.ProcessProjectReferences(
                                project,
                                (assemblyReference, architecture) => locations.Add(assemblyReference.Location),
                                new ProcessProjectReferencesOptions { NameFilter = IsRequiredReference });
                        }
                    }
                    // The method returns null rather than an empty list, and both callers check
                    // for null.
                    if (locations.Count > 0)
                    {
                        return locations;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The progress view's value argument is ignored; the secondary action always runs
        /// secondaryCommand.
        /// </summary>
        private void OnSecondaryAction(int value)
        {
            this.secondaryCommand.Run();
        }

        /// <summary>
        /// The comparison is exact and case-sensitive against a single name.
        /// </summary>
        private static bool IsRequiredReference(string name)
        {
            return name == (string)StringTable2.ReadFragment28214Len16();
        }
    }
}
