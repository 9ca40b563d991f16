/*
 * Keeps an assembly tracker and a file tracker in step with a debugging session, and shows message
 * boxes when a tracked item conflicts with what the path scanner finds. A debugger event enters
 * OnDebuggerEntered. It stores the event reason in a DebuggerEventContext and passes that
 * context's InvokeRefresh, with the log and the main window, to ns31.Form1.DoWithErrorHandling.
 * InvokeRefresh calls RefreshStatus, which refills both trackers from the engine's cache files and
 * runs the path scanner with two callbacks: CheckCachedAssembly and
 * CommandCallbackState.OnConflictResolved. The shared lastRefresh field limits unforced refreshes
 * to one per second.
 */
using System;
using EnvDTE;
using EnvDTE80;
using log4net;
using ZalriLio.Reflector.Addin.Engine;
using App.Resources;
using AssemblyCaching;
using LoggingSupport;
using UsageReporting;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DebuggerIntegration
{
	internal class DebuggerWatcher 
	{
		private static readonly ILog log;

		private readonly DTE2 dte;
		private readonly IAssemblyTracker assemblyTracker;
		private readonly IEngine engine;
		private readonly IAssemblyTracker fileTracker;
		private readonly MainWindowHandle mainWindow;
		private readonly AssemblyPathScanner pathScanner;
		private readonly DebuggerEvents debuggerEvents;
		private DateTime lastRefresh;

		private void OnDebuggerEntered(dbgEventReason eventReason, ref dbgExecutionAction executionAction)
		{
            DebuggerEventContext context = new DebuggerEventContext();
            context.eventReason = eventReason;
			context.owner = this;
            ns31.Form1.DoWithErrorHandling(log, mainWindow, new MethodInvoker(context.InvokeRefresh));
		}

		/// <summary>
		/// Does nothing in design mode. An unforced call made 0.6 seconds after the last refresh is
		/// skipped; one made 1.2 seconds after it proceeds and resets lastRefresh. Each call gets a
		/// new CommandCallbackState, so one pass's executed flag never carries into another.
		/// </summary>
		private void RefreshStatus(bool forceRefresh)
		{
			CommandCallbackState callbackState = new CommandCallbackState();
			callbackState.forceRefresh = forceRefresh;
			callbackState.owner = this;

			if (dte.Debugger.CurrentMode != dbgDebugMode.dbgDesignMode)
			{
				if (forceRefresh || DateTime.Now - lastRefresh >= TimeSpan.FromSeconds(1) )
				{
					lastRefresh = DateTime.Now;

					// The trackers are refilled and scanned only when imethod_3 on either tracker
					// returns true. Because of ||, fileTracker is not asked when assemblyTracker
					// already returned true.
					if ( assemblyTracker.imethod_3() || fileTracker.imethod_3() )
					{
						// Both arguments are lazy iterators, so the engine's cache is read only as
						// imethod_2 enumerates them.
						assemblyTracker.imethod_2(get_AssemblyLocations());
						fileTracker.imethod_2(GetModuleNames());

						ZalriLio.Reflector.Addin.Engine.Action<string, string> action = new ZalriLio.Reflector.Addin.Engine.Action<string, string>(this.CheckCachedAssembly);

						callbackState.executed = false;

						ZalriLio.Reflector.Addin.Engine.Action<string, string, string> action2 = 
							new ZalriLio.Reflector.Addin.Engine.Action<string, string, string>(
							callbackState.OnConflictResolved);

						this.pathScanner.ScanPaths(action, action2);
							
							// executed is set only in the unforced branch of OnConflictResolved,
							// so the forced repeat can never set it, and the recursion stops after
							// one extra pass.
							if ( callbackState.executed ) 
							{
								RefreshStatus ( true );
							}
					}
				}
			}
		}

		private static bool FilesEqual(string first, string second)
		{
			return FileComparer.FilesEqual(first, second);
		}

		private static bool SameAssembly(string first, string second)
		{
			return AssemblyCacheEngine.SameAssembly(first, second);
		}

		private IEnumerable<string> GetModuleNames()
		{
			foreach ( string moduleName in this.engine.EnumerateCacheFiles() ) 
			{
				yield return moduleName;
			}
		}
		
        [System.Runtime.CompilerServices.SpecialName]
        private IEnumerable<string> get_AssemblyLocations()
        {
			// Removes duplicate locations across cache files and skips null or empty cached text,
			// so two modules with the same location yield it once.
			ZalriLio.Reflector.Debugger.Engine.Util.HashSet<string> seenLocations = new ZalriLio.Reflector.Debugger.Engine.Util.HashSet<string>();
			foreach ( string moduleName in this.engine.EnumerateCacheFiles() ) 
			{
				string location = this.engine.ReadCachedText(moduleName);
				if (!string.IsNullOrEmpty(location) && !seenLocations.Contains(location)) 
				{
					seenLocations.Add(location);
					yield return location;
				}
			}
		}

		/// <summary>
		/// Path-scanner callback. A non-null list from imethod_0, matched with SameAssembly, is
		/// treated as a conflict. The message shows the name, the list's first entry and the new
		/// location, and the name is then passed to imethod_1 on both trackers.
		/// </summary>
		private void CheckCachedAssembly(string assemblyName, string location)
		{
            IList<string> list;
			if ( (list = this.assemblyTracker.imethod_0(assemblyName, location, new StringPairFilter<string, string, bool>(SameAssembly))) != null)
			{
				MessageBoxHelper.Show(  mainWindow, 
                                Messages.smethod_47(), 
                                assemblyName, 
                                list[0], 
                                location );

				this.assemblyTracker.imethod_1( assemblyName );
                this.fileTracker.imethod_1( assemblyName );
			}
		}

		static DebuggerWatcher()
		{
			// The logger name comes from the string table and is resolved once, before the type is
			// first used.
			log = LogService2.GetLogger((string)StringTable2.TextAt147694Len96());
		}

        private sealed class DebuggerEventContext
        {
            public DebuggerWatcher owner;
            public dbgEventReason eventReason;
            
            public void InvokeRefresh()
            {
                // Stepping and expression evaluation never trigger a refresh; every other reason
                // requests an unforced one.
                if (this.eventReason != dbgEventReason.dbgEventReasonStep && this.eventReason != dbgEventReason.dbgEventReasonEvaluation)
                {
                    this.owner.RefreshStatus(false);
                }
            }
        }

        private sealed class CommandCallbackState
        {
            public DebuggerWatcher owner;

            public bool executed;

            public bool forceRefresh;

            /// <summary>
            /// A non-null imethod_0 result, matched with FilesEqual, is treated as a conflict. If
            /// otherPath is null and the pass is unforced, it runs a DTE command with itemPath and
            /// sets executed so that RefreshStatus repeats with force. A forced pass only shows a
            /// message and passes fileName to imethod_1. If otherPath is set, the message names
            /// both paths.
            /// </summary>
            public void OnConflictResolved(string fileName, string otherPath, string itemPath)
            {
                IList<string> list;
                if ((list = this.owner.fileTracker.imethod_0(fileName, otherPath, new StringPairFilter<string, string, bool>(DebuggerWatcher.FilesEqual))) != null)
                {
                    if (otherPath == null)
                    {
                        if (!this.forceRefresh)
                        {
                            this.owner.dte.ExecuteCommand((string)StringTable2.TextAt199946Len46(), (string)StringTable2.TextAt146114Len14() + itemPath);
                            this.executed = true;
                            return;
                        }
                        else
                        {
                            MessageBoxHelper.Show(this.owner.mainWindow, Messages.smethod_46(), fileName, list[0]);
                            this.owner.fileTracker.imethod_1(fileName);
                            return;
                        }
                    }
                    else
                    {
                        MessageBoxHelper.Show(this.owner.mainWindow, Messages.smethod_48(), fileName, list[0], otherPath);
                        this.owner.fileTracker.imethod_1(fileName);
                    }
                }
            }
        }
	}
}
