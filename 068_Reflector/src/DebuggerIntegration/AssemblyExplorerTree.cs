/*
 * Shows the host's assembly list as a tree and keeps it in step with the engine's dependencies:
 * RefreshAssemblies unloads what the engine no longer names, loads what is missing, and redraws
 * the tree. Double-clicking a node, or pressing Return on it, turns the node's value into an
 * identifier. It then climbs to the root node to find which dependency the assembly came from, and
 * hands the identifier and that dependency's directory to the definition jumper. The engine and
 * jumper are fixed at construction and shared by both paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using Adapters;
using ns31;
using Reflector;
using Reflector.Application.Browser;
using Reflector.CodeModel;
using ZalriLio.Reflector.Addin.Engine;

namespace DebuggerIntegration
{
	internal class AssemblyExplorerTree : AssemblyTreeView
	{
		public AssemblyExplorerTree(IHostContext application, IEngine engine, IDefinitionJumper definitionJumper)
			: base(application)
		{
			this.application = application;
			this.engine = engine;
			this.definitionJumper = definitionJumper;

			this.InitializeComponent();
		}

		private static readonly ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		private readonly IHostContext application;
		private readonly IEngine engine;
		private readonly IDefinitionJumper definitionJumper;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Compares by path, ignoring case. For example, loaded {A.dll, B.dll} and wanted {b.dll,
		/// C.dll} unloads A.dll, keeps B.dll and loads C.dll; all unloading runs before any
		/// loading.
		/// </summary>
		public void RefreshAssemblies()
		{
			var manager = this.application.AssemblyManager;
			Dictionary<string, IAssembly> alreadyLoaded = new Dictionary<string, IAssembly>(StringComparer.InvariantCultureIgnoreCase);

			foreach (IAssembly assembly in manager.Assemblies)
			{
				// Add throws ArgumentException if two loaded assemblies share a location once case
				// is ignored.
				alreadyLoaded.Add(assembly.Location, assembly);
			}

			var wanted = new ZalriLio.Reflector.Debugger.Engine.Util.HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
			foreach(var application in engine.GetDependencyNames())
			{
				// Each dependency name is resolved to a path so it can be compared with the
				// Location of loaded assemblies.
				wanted.Add(engine.ResolvePath(application));
			}

			foreach (KeyValuePair<string, IAssembly> previouslyLoadedAssembly in alreadyLoaded)
			{
				if (!wanted.Contains(previouslyLoadedAssembly.Key)) manager.Unload(previouslyLoadedAssembly.Value);
			}

			foreach(var path in wanted)
			{
				if (!alreadyLoaded.ContainsKey(path)) manager.LoadFile(path);
			}
			
			// So we want to remove any assemblies that don't match and load any that don't
			this.UpdateAssemblyListTree();
		}

		protected override void OnMouseDown(MouseEventArgs mouseArgs)
		{
			base.OnMouseDown(mouseArgs);
			Form1.DoWithErrorHandling(_log, this, delegate
			{
				// Both buttons select the node under the pointer, because a tree view does not
				// move its selection on a right-click by itself; only a left double-click jumps.
				if (mouseArgs.Button == MouseButtons.Left || mouseArgs.Button == MouseButtons.Right)
				{
					var browserItem = (AssemblyBrowserItem)this.GetNodeAt(mouseArgs.X, mouseArgs.Y);
					if (browserItem != null)
					{
						this.SelectedNode = browserItem;
						if (mouseArgs.Button == MouseButtons.Left && mouseArgs.Clicks == 2)
						{
							JumpToFileDefinition(browserItem);
						}
					}
				}
			});
		}

		protected override bool ProcessDialogKey(Keys keys)
		{
			if (keys == Keys.Return)
			{
				var browserItem = this.SelectedNode as AssemblyBrowserItem;
				if (browserItem != null)
				{
					browserItem.Toggle();
					JumpToFileDefinition(browserItem);
					// Returning true marks Return as handled, so the base class does not also
					// process it.
					return true;
				}
			}
			return base.ProcessDialogKey(keys);
		}

		private void JumpToFileDefinition(AssemblyBrowserItem assemblyBrowserItem)
		{
			var name = new CodeIdentifier(assemblyBrowserItem.Value);
			var definitionName = name.Identifier;
			if (!string.IsNullOrEmpty(definitionName))
			{
				TreeNode treeNode = assemblyBrowserItem;
				while (true)
				{
					// The root node is the assembly item. Its location is compared with each
					// resolved dependency path using case-sensitive equality, and the last match
					// supplies the directory, which otherwise stays empty.
					if (treeNode.Parent == null)
					{
						string directory = "";
						AssemblyItem assemblyItem = (treeNode as AssemblyItem);
						if(assemblyItem != null)
						{
							var location = assemblyItem.Assembly.Location;
							foreach(var application in engine.GetDependencyNames())
							{
								if(location == engine.ResolvePath(application))
								{
									directory = Path.GetDirectoryName(application);
								}
							}
						}
						this.definitionJumper.JumpToDefinition(definitionName, directory);
						break;
					}
					treeNode = treeNode.Parent;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
	}
}
