/*
 * Hosts an analyzer pane that shows code-model items (assemblies, modules, namespaces, types and
 * members) as a tree, each with expandable action nodes such as Depend On, Used By, Exposed By,
 * Instantiated By, Assigned By and Module Import. Values enter through Add, which wraps each one
 * in a display node through AnalyzerHelper.CreateNode and attaches its action children through
 * AddVerbs. Expanding an action node makes it the view's single active action, and its Worker runs
 * on a thread-pool thread, sending progress and the finished child nodes back to the UI thread.
 * Starting another action, removing a node, refreshing or detaching the window cancels the running
 * action first. While an action scans, it swaps the assembly manager's resolver for a wrapping
 * AssemblyResolver and restores the previous resolver in a finally block.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Diagnostics.CodeAnalysis;

using System.IO;
using System.Text;
using System.Globalization;
using System.Collections;
using System.Windows.Forms;
using Reflector;
using Reflector.CodeModel;

namespace Reflector.Application.Analyzer
{
	/// <summary>
	/// Thin container that fills its host and forwards Add, activation and refresh events to one
	/// nested AnalyzerView, which does all the real work.
	/// </summary>
	internal class AnalyzerWindow : Control, IRefreshSupport
	{
		/// <summary>
		/// Created once in the constructor and never replaced, so every forwarded call reaches the
		/// same tree and its node list.
		/// </summary>
		private AnalyzerView analyzerView;

		public AnalyzerWindow(IAssemblyBrowser assemblyBrowser, IAssemblyManager assemblyManager, ICommandBarManager commandBarManager, IWindowManager windowManager)
		{
			TabStop = false;
			Dock = DockStyle.Fill;

			analyzerView = new AnalyzerView(assemblyBrowser, assemblyManager, commandBarManager, windowManager);
			Controls.Add(analyzerView);
		}

		public void Add(object value)
		{
			analyzerView.Add(value);
		}

		/// <summary>
		/// Focuses the tree and selects its first root whenever visibility changes while the window
		/// is attached to a parent; Activate itself checks that the tree is visible.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			if (this.Parent != null)
				analyzerView.Activate();
		}

		/// <summary>
		/// Detaching the window cancels any running action and empties the tree, so no worker keeps
		/// posting progress or results to a pane that has been removed.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);

			if (this.Parent == null)
				this.analyzerView.Deactivate();
		}
		
		/// <summary>
		/// A refresh always discards the analyzer's contents and any running action. It returns
		/// false, as does DoPostRefreshActions.
		/// </summary>
		public bool DoPreRefreshActions(bool visible)
		{
			analyzerView.Deactivate();
			return false;
		}

		public bool DoPostRefreshActions(bool visible)
		{
			return false;
		}

		/// <summary>
		/// The tree itself. Its root nodes are AnalyzerItem values that the user added, and their
		/// descendants are ActionItem nodes and result nodes. It owns the context menu and makes
		/// sure that at most one ActionItem runs at a time.
		/// </summary>
		private class AnalyzerView : TreeView
		{
			private IAssemblyBrowser assemblyBrowser;
			private IAssemblyManager assemblyManager;
			private IWindowManager windowManager;
			private ICommandBarButton removeButton;
			/// <summary>
			/// The one action whose worker may be running. It is changed only through the
			/// ActiveAction property, so the old action is always cancelled before a new one
			/// starts.
			/// </summary>
			private ActionItem activeAction;

			public AnalyzerView(IAssemblyBrowser assemblyBrowser, IAssemblyManager assemblyManager, ICommandBarManager commandBarManager, IWindowManager windowManager)
			{
				this.assemblyBrowser = assemblyBrowser;
				this.assemblyManager = assemblyManager;
				this.windowManager = windowManager;
				this.Dock = DockStyle.Fill;

				this.HotTracking = true;
				this.HideSelection = false;
				this.ShowLines = false;
				this.ImageList = ImageResource.BrowserImageList;

				// The context menu's Remove button is kept in a field so OnAfterSelect can enable
				// it only when a root node is selected.
				ICommandBar commandBar = commandBarManager.CommandBars.AddContextMenu("Analyzer");
				commandBar.Items.AddButton(@"&Copy", CommandIcons.Copy, new EventHandler(Copy_Click), Keys.Control | Keys.C);
				this.removeButton = commandBar.Items.AddButton(@"Remo&ve", CommandIcons.Delete, new EventHandler(Remove_Click), Keys.Delete);
				commandBar.Items.AddSeparator();
				commandBar.Items.AddButton(@"Go To Member", new EventHandler(GoToMember_Click));
				this.ContextMenu = commandBar;
			}

			/// <summary>
			/// Null values are ignored. If a root already holds an equal value, that root is
			/// selected instead of adding a duplicate, so adding the same type twice leaves a
			/// single root.
			/// </summary>
			public void Add(object value)
			{
				if (value != null)
				{
					for (int index = 0; index < this.Nodes.Count; index++)
					{
						AnalyzerItem node = this.Nodes[index] as AnalyzerItem;
						if (node != null && node.Value.Equals(value))
						{
							this.SelectedNode = node;
							return;
						}
					}

					// The current resolver is saved before a wrapping AssemblyResolver is
					// installed, and the finally block puts it back even when node creation
					// throws.
					IAssemblyResolver resolver = assemblyManager.Resolver;
					try
					{
						this.BeginUpdate();

						this.assemblyManager.Resolver = new AssemblyResolver(resolver);

						try
						{
							// CreateNode throws NotSupportedException for value kinds it does not
							// know. Only NullReferenceException is caught here, and it becomes a
							// visible ExceptionItem root.
							AnalyzerItem node = AnalyzerHelper.CreateNode(value);
							node.AddVerbs(null);
							this.Nodes.Add(node);
						}
						catch (NullReferenceException exception)
						{
							this.Nodes.Add(new ExceptionItem(exception));
						}
					}
					finally
					{
						assemblyManager.Resolver = resolver;
						this.EndUpdate();
					}
				}
			}

			/// <summary>
			/// Does nothing while the tree is hidden. Otherwise it takes focus and selects the
			/// first root, if there is one, so keyboard commands have a target.
			/// </summary>
			public void Activate()
			{
				if (this.Visible)
				{
					this.Focus();
					if (this.Nodes.Count > 0)
						this.SelectedNode = this.Nodes[0];
				}
			}

			/// <summary>
			/// Setting ActiveAction to null cancels the running worker before the nodes it would
			/// fill are cleared.
			/// </summary>
			public void Deactivate()
			{
				this.ActiveAction = null;
				this.Nodes.Clear();
			}

			/// <summary>
			/// Window messages with this one code are dropped and never reach the base TreeView.
			/// All other messages are handled normally.
			/// </summary>
			protected override void WndProc(ref Message message)
			{
				if (message.Msg != 0x0014)
					base.WndProc (ref message);
			}

			/// <summary>
			/// Ctrl+Alt+G toggles the tree's connecting lines, which the constructor turns off. The
			/// key is marked handled but still passed to the base handler.
			/// </summary>
			protected override void OnKeyDown(KeyEventArgs e)
			{
				if (e.KeyData == (Keys.Control | Keys.Alt | Keys.G))
				{
					this.ShowLines = !this.ShowLines;
					e.Handled = true;
				}

				base.OnKeyDown(e);
			}

			/// <summary>
			/// Left and right clicks both move the selection to the node under the cursor, so
			/// context-menu commands act on the clicked node rather than on the previous selection.
			/// </summary>
			protected override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown (e);

				if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
				{
					TreeNode node = this.GetNodeAt(e.X, e.Y);
					if (node != null)
						this.SelectedNode = node;
				}
			}

			/// <summary>
			/// IndexOf searches only the root collection, so Remove is enabled only for nodes the
			/// user added, not for action or result nodes.
			/// </summary>
			protected override void OnAfterSelect(TreeViewEventArgs e)
			{
				this.removeButton.Enabled = (this.Nodes.IndexOf(e.Node) != -1);
				base.OnAfterSelect(e);
			}

			/// <summary>
			/// Enter expands or collapses the selected analyzer or action node. Space navigates the
			/// assembly browser to the selected analyzer node's value. Any other key, or a node of
			/// another kind, falls through to the base processing.
			/// </summary>
			protected override bool ProcessDialogKey(Keys key)
			{
				if (key == Keys.Enter)
				{
					AnalyzerItem analyzerItem = this.SelectedNode as AnalyzerItem;
					if (analyzerItem != null)
					{
						analyzerItem.Toggle();
						return true;
					}

					ActionItem actionItem = this.SelectedNode as ActionItem;
					if (actionItem != null)
					{
						actionItem.Toggle();
						return true;
					}
				}

				if (key == Keys.Space)
				{
					AnalyzerItem value = this.SelectedNode as AnalyzerItem;
					if (value != null)
					{
						assemblyBrowser.ActiveItem = value.Value;
						return true;
					}
				}

				return base.ProcessDialogKey(key);
			}

			/// <summary>
			/// Expanding an action node is what starts its worker. The base handler runs first,
			/// then the node becomes the active action, which cancels any other running action.
			/// </summary>
			protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
			{
				base.OnBeforeExpand (e);

				ActionItem actionItem = e.Node as ActionItem;
				if (actionItem != null)
					this.ActiveAction = actionItem;
			}
			
			internal IWindowManager WindowManager
			{
				get { return windowManager; }
			}

			internal IAssemblyManager AssemblyManager
			{
				get { return assemblyManager; }
			}

			/// <summary>
			/// The reference comparison means that re-expanding the action that is already active
			/// does not restart it. A different value first cancels the old action and then starts
			/// the new one.
			/// </summary>
			private ActionItem ActiveAction
			{
				get { return this.activeAction; }
				set
				{
					if (!object.ReferenceEquals(value, this.activeAction))
					{
						if (this.activeAction != null)
							this.activeAction.Cancel();

						this.activeAction = value;

						if (this.activeAction != null)
							this.activeAction.Start();
					}
				}
			}

			/// <summary>
			/// Only root nodes can be removed. The active action is cancelled first, because the
			/// running action may sit under the removed root. The selection then moves to the next
			/// root, or to the last one when the removed root was at the end. For example, with
			/// three roots, removing index 2 leaves two and selects index 1, while removing index 0
			/// selects the new index 0.
			/// </summary>
			private void Remove_Click(object sender, EventArgs e)
			{
				int index = this.Nodes.IndexOf(this.SelectedNode);
				if (index != -1)
				{
					this.ActiveAction = null;
					this.Nodes.RemoveAt(index);
					if (this.Nodes.Count > 0)
						this.SelectedNode = (index < this.Nodes.Count) ? this.Nodes[index] : this.Nodes[index - 1];
				}
			}
			
			/// <summary>
			/// Same effect as pressing Space: the browser moves to the value of the selected
			/// analyzer node.
			/// </summary>
			private void GoToMember_Click(object sender, EventArgs e)
			{
				AnalyzerItem value = this.SelectedNode as AnalyzerItem;
				if (value != null)
					assemblyBrowser.ActiveItem = value.Value;
			}

			/// <summary>
			/// A selection is required, but the text copied is the whole tree from the roots down,
			/// not only the selected branch. Clipboard failures are reported in a message box
			/// instead of being thrown.
			/// </summary>
			private void Copy_Click(object sender, EventArgs e)
			{
				if (this.SelectedNode != null)
				{
					using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
					{
						this.Write(writer, string.Empty, this.Nodes);
						try
						{
							Clipboard.SetDataObject(writer.ToString(), true);
						}
						catch (SystemException ex)
						{
							MessageBox.Show(null, ex.Message, StringTable.GetString("ProductName"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
					}
				}
			}

			/// <summary>
			/// Writes one line per node, indented four spaces per level, and descends only into
			/// expanded nodes. For example, an expanded root "A" with a child "Depend On" gives
			/// "A", then "    Depend On".
			/// </summary>
			private void Write(StringWriter writer, string indentation, TreeNodeCollection nodes)
			{
				foreach (TreeNode node in nodes)
				{
					writer.Write(indentation);
					writer.Write(node.Text);
					writer.WriteLine();
					if (node.IsExpanded)
						this.Write(writer, indentation + "    ", node.Nodes);
				}
			}
		}

		/// <summary>
		/// Base display node that carries the code-model object in Value. It is comparable by its
		/// Text so that ArrayList.Sort orders results alphabetically.
		/// </summary>
		private class AnalyzerItem : TreeNode, IComparable
		{
			private object value;

			public object Value
			{
				get { return this.value; }
				set { this.value = value; }
			}

			/// <summary>
			/// Orders by display text. Comparing with anything that is not an AnalyzerItem returns
			/// -1, so this item sorts first in that comparison.
			/// </summary>
			public int CompareTo(object obj)
			{
				AnalyzerItem analyzerItem = obj as AnalyzerItem;
				if (analyzerItem != null)
					return this.Text.CompareTo(analyzerItem.Text);

				return -1;
			}

			/// <summary>
			/// Adds the action child nodes for this kind of item. The base item has none, and the
			/// context, when given, is the assembly that later scans are limited to.
			/// </summary>
			public virtual void AddVerbs(object context)
			{
			}
		}

		/// <summary>
		/// Shows an assembly reference. Image 166, which unresolved references and exception nodes
		/// also use, replaces the normal image when a loaded assembly reports a non-empty Status.
		/// </summary>
		private class AnalyzerAssemblyTreeItem : AnalyzerItem
		{
			public AnalyzerAssemblyTreeItem(IAssemblyReference value)
			{
				this.Value = value;
				if (value != null)
				{
					this.Text = value.Name;
					this.ImageIndex = this.SelectedImageIndex = 151;

					IAssembly assembly = value as IAssembly;
					if (assembly != null)
					{
						if (assembly.Status != null && assembly.Status.Length > 0)
						{
							this.ImageIndex = this.SelectedImageIndex = 166;
						}
					}
				}
			}

			/// <summary>
			/// Assemblies get dependency analysis and a listing of native imports grouped by
			/// module.
			/// </summary>
			public override void AddVerbs(object context)
			{
				this.Nodes.Add(new DependOnItem(this.Value));
				this.Nodes.Add(new ModuleImportItem(this.Value));
			}
		}

		private class AnalyzerModuleTreeItem : AnalyzerItem
		{
			public AnalyzerModuleTreeItem(IModuleReference value)
			{
				this.Value = value;
				this.Text = value.Name;
				this.ImageIndex = this.SelectedImageIndex = 153;
			}

			/// <summary>
			/// Builds a grouping node that has only a name and a null Value. Module Import results
			/// use it to gather members under the library name they import from.
			/// </summary>
			public AnalyzerModuleTreeItem(string value)
			{
				this.Value = null;
				this.Text = value;
				this.ImageIndex = this.SelectedImageIndex = 153;
			}

			public override void AddVerbs(object context)
			{
				this.Nodes.Add(new DependOnItem(this.Value));
				this.Nodes.Add(new ModuleImportItem(this.Value));
			}
		}

		private class AnalyzerNamespaceTreeItem : AnalyzerItem
		{
			public AnalyzerNamespaceTreeItem(INamespace value)
			{
				this.Value = value;
				this.Text = value.Name;
				this.ImageIndex = this.SelectedImageIndex = 1;
			}

			/// <summary>
			/// A namespace gets only the Depend On action.
			/// </summary>
			public override void AddVerbs(object context)
			{
				INamespace targetValue = this.Value as INamespace;
				if (targetValue != null)
				{
					this.Nodes.Add(new DependOnItem(targetValue));
				}
			}
		}

		private class AnalyzerTypeReferenceTreeItem : AnalyzerItem
		{
			/// <summary>
			/// The display text includes the resolution scope. A type that cannot be resolved gets
			/// image 166 and keeps the default colour.
			/// </summary>
			public AnalyzerTypeReferenceTreeItem(ITypeReference value)
			{
				this.Value = value;
				this.Text = Helper.GetNameWithResolutionScope(value);

				if (value.Resolve() != null)
				{
					this.ImageIndex = this.SelectedImageIndex = IconHelper.GetImageIndex(value);
					this.ForeColor = Color.FromArgb(IconHelper.GetColorDeclaringType(value));
				}
				else
				{
					this.ImageIndex = this.SelectedImageIndex = 166;
				}
			}

			/// <summary>
			/// Types get four actions. Every action except Depend On receives the context, so its
			/// scan can be limited to one assembly.
			/// </summary>
			public override void AddVerbs(object context)
			{
				ITypeReference targetValue = this.Value as ITypeReference;
				if (targetValue != null)
				{
					this.Nodes.Add(new DependOnItem(targetValue));
					this.Nodes.Add(new UsedByItem(targetValue, context));
					this.Nodes.Add(new ExposedByItem(targetValue, context));
					this.Nodes.Add(new InstantiatedByItem(targetValue, context));
				}
			}
		}

		private class MemberReferenceItem : AnalyzerItem
		{
		}

		private class AnalyzerMethodReferenceTreeItem : MemberReferenceItem
		{
			/// <summary>
			/// Methods that resolve are drawn with their member icon and colour. Unresolved ones
			/// get image 166 and an ExceptionItem child carrying the message of a new
			/// InvalidOperationException.
			/// </summary>
			public AnalyzerMethodReferenceTreeItem(IMethodReference value)
			{
				this.Value = value;
				this.Text = Helper.GetNameWithDeclaringType(value);

				if (value.Resolve() != null)
				{
					this.ImageIndex = this.SelectedImageIndex = IconHelper.GetImageIndex(value);
					this.ForeColor = Color.FromArgb(IconHelper.GetColorDeclaringType(value));
				}
				else
				{
					this.ImageIndex = this.SelectedImageIndex = 166;

					InvalidOperationException exception = new InvalidOperationException();
					this.Nodes.Add(new ExceptionItem(exception));
				}
			}

			/// <summary>
			/// Methods offer Depend On and Used By. Fields, below, offer Used By and Assigned By
			/// instead.
			/// </summary>
			public override void AddVerbs(object context)
			{
				IMethodReference targetValue = this.Value as IMethodReference;
				if (targetValue != null)
				{
					this.Nodes.Add(new DependOnItem(targetValue));
					this.Nodes.Add(new UsedByItem(targetValue, context));
				}
			}
		}

		private class AnalyzerFieldReferenceTreeItem : MemberReferenceItem
		{
			public AnalyzerFieldReferenceTreeItem(IFieldReference value)
			{
				this.Value = value;
				this.Text = Helper.GetNameWithDeclaringType(value);

				if (value.Resolve() != null)
				{
					this.ImageIndex = this.SelectedImageIndex = IconHelper.GetImageIndex(value);
					this.ForeColor = Color.FromArgb(IconHelper.GetColorDeclaringType(value));
				}
				else
				{
					this.ImageIndex = this.SelectedImageIndex = 166;

					InvalidOperationException exception = new InvalidOperationException();
					this.Nodes.Add(new ExceptionItem(exception));
				}
			}

			public override void AddVerbs(object context)
			{
				IFieldReference targetValue = this.Value as IFieldReference;
				if (targetValue != null)
				{
					this.Nodes.Add(new UsedByItem(targetValue, context));
					this.Nodes.Add(new AssignedByItem(targetValue, context));
				}
			}
		}

		/// <summary>
		/// Properties resolve immediately and list their getter and setter as method nodes, each
		/// with its own verbs and no assembly context. The property node itself adds no verbs.
		/// </summary>
		private class AnalyzerPropertyReferenceTreeItem : MemberReferenceItem
		{
			public AnalyzerPropertyReferenceTreeItem(IPropertyReference value)
			{
				this.Value = value;
				this.Text = Helper.GetNameWithDeclaringType(value);
				this.ImageIndex = this.SelectedImageIndex = IconHelper.GetImageIndex(value);
				this.ForeColor = Color.FromArgb(IconHelper.GetColorDeclaringType(value));

				IPropertyDeclaration declaration = value.Resolve();

				if (declaration.GetMethod != null)
				{
					AnalyzerMethodReferenceTreeItem item = new AnalyzerMethodReferenceTreeItem(declaration.GetMethod.Resolve());
					item.AddVerbs(null);
					this.Nodes.Add(item);
				}

				if (declaration.SetMethod != null)
				{
					AnalyzerMethodReferenceTreeItem item = new AnalyzerMethodReferenceTreeItem(declaration.SetMethod.Resolve());
					item.AddVerbs(null);
					this.Nodes.Add(item);
				}
			}
		}

		/// <summary>
		/// Events list their add, remove and invoke methods as children when the event resolves.
		/// Without a declaration the node has no children.
		/// </summary>
		private class AnalyzerEventReferenceTreeItem : MemberReferenceItem
		{
			public AnalyzerEventReferenceTreeItem(IEventReference value)
			{
				this.Value = value;
				this.Text = Helper.GetNameWithDeclaringType(value);
				this.ImageIndex = this.SelectedImageIndex = IconHelper.GetImageIndex(value);
				this.ForeColor = Color.FromArgb(IconHelper.GetColorDeclaringType(value));

				IEventDeclaration declaration = value.Resolve();
				if (declaration != null)
				{
					if (declaration.AddMethod != null)
					{
						AnalyzerMethodReferenceTreeItem item = new AnalyzerMethodReferenceTreeItem(declaration.AddMethod.Resolve());
						item.AddVerbs(null);
						this.Nodes.Add(item);
					}

					if (declaration.RemoveMethod != null)
					{
						AnalyzerMethodReferenceTreeItem item = new AnalyzerMethodReferenceTreeItem(declaration.RemoveMethod.Resolve());
						item.AddVerbs(null);
						this.Nodes.Add(item);
					}

					if (declaration.InvokeMethod != null)
					{
						AnalyzerMethodReferenceTreeItem item = new AnalyzerMethodReferenceTreeItem(declaration.InvokeMethod.Resolve());
						item.AddVerbs(null);
						this.Nodes.Add(item);
					}
				}
			}
		}

		/// <summary>
		/// Shows a failure as a node whose text is the exception message. Because it is an
		/// AnalyzerItem, it can sit in a result list beside normal items.
		/// </summary>
		private class ExceptionItem : AnalyzerItem
		{
			public ExceptionItem(Exception exception)
			{
				this.Value = exception;
				this.ImageIndex = this.SelectedImageIndex = 166;
				this.Text = exception.Message;
			}
		}

		/// <summary>
		/// Expandable action node. Start launches Worker on a thread-pool thread. The worker
		/// reports through PercentComplete and SetContent, which marshal to the UI thread, and
		/// checks Abort to stop early. Cancel blocks until the worker has finished.
		/// </summary>
		private abstract class ActionItem : TreeNode
		{
			private delegate void SetContentCallback(TreeNode[] value);
			private delegate void SetPercentCompleteCallback(int value);

			private ProgressBar progressBar;
			private int percentComplete;
			/// <summary>
			/// Async handle of the running worker. Cancel checks IsCompleted on it to know whether
			/// it must wait.
			/// </summary>
			private IAsyncResult workerTask;
			private IWindowManager windowManager;
			private IAssemblyManager assemblyManager;
			/// <summary>
			/// Raised to 1 by Cancel for the length of the wait. Abort reads it from the worker
			/// thread.
			/// </summary>
			private int cancelTask;

			public ActionItem()
			{
				this.ImageIndex = this.SelectedImageIndex = 164;
			}

			/// <summary>
			/// Must be called while the node is inside an AnalyzerView, because the managers are
			/// read from it here so the worker thread never has to touch the tree. Any earlier run
			/// is cancelled, the children are cleared, and the busy image 167 is shown until
			/// AsyncSetContent or Cancel resets it.
			/// </summary>
			public void Start()
			{
				this.Cancel();
				this.ImageIndex = this.SelectedImageIndex = 167;
				this.Nodes.Clear();

				AnalyzerView treeView = (AnalyzerView)this.TreeView;
				windowManager = treeView.WindowManager;
				assemblyManager = treeView.AssemblyManager;
				// Worker takes no argument, so it is wrapped in a WaitCallback, and the delegate's
				// BeginInvoke runs it on a thread-pool thread.
				WaitCallback workerMethod = new WaitCallback(PretendWorker);
				this.workerTask = workerMethod.BeginInvoke(null, null, null);
			}

			/// <summary>
			/// Does nothing unless a worker is still running. The wait pumps messages with
			/// DoEvents, because the worker may be blocked in treeView.Invoke inside SetContent,
			/// and that call can only finish when the UI thread processes it.
			/// </summary>
			public void Cancel()
			{
				if (this.workerTask != null && !this.workerTask.IsCompleted)
				{
					Interlocked.Increment(ref this.cancelTask);

					while (this.workerTask != null && !this.workerTask.IsCompleted)
					{
						System.Windows.Forms.Application.DoEvents();
					}

					this.Collapse();
					this.Nodes.Clear();
					// An empty placeholder child keeps the expand glyph, so expanding again
					// restarts the action. Setting PercentComplete to 100 removes the status-bar
					// progress bar.
					this.Nodes.Add(new TreeNode());
					this.PercentComplete = 100;
					this.ImageIndex = this.SelectedImageIndex = 164;
					Interlocked.Decrement(ref this.cancelTask);
				}
			}

			protected abstract void Worker();

			private void PretendWorker(object toBeIgnored)
			{
				Worker();
			}

			/// <summary>
			/// Blocks the worker until the UI thread has replaced the children. If the node has
			/// already left the tree, the results are dropped.
			/// </summary>
			protected void SetContent(TreeNode[] value)
			{
				TreeView treeView = this.TreeView;
				if (treeView != null)
					treeView.Invoke(new SetContentCallback(this.AsyncSetContent), new object[] { value });
			}

			/// <summary>
			/// Only a changed value is posted to the UI thread, with BeginInvoke so the worker does
			/// not wait. This keeps repeated reports of the same percentage from flooding the
			/// message queue.
			/// </summary>
			protected int PercentComplete
			{
				get { return this.percentComplete; }
				set
				{
					if (value != this.percentComplete)
					{
						this.percentComplete = value;

						TreeView treeView = this.TreeView;
						if (treeView != null)
							treeView.BeginInvoke(new SetPercentCompleteCallback(this.AsyncSetPercentComplete), new object[] { value });
					}
				}
			}

			/// <summary>
			/// Becomes true only while Cancel is waiting. Workers test it in their loop conditions
			/// and before publishing results.
			/// </summary>
			protected bool Abort
			{
				get { return this.cancelTask == 1; }
			}
			
			protected IAssemblyManager AssemblyManager
			{
				get { return assemblyManager; }
			}

			/// <summary>
			/// Runs on the UI thread. It creates the status-bar progress bar on the first report of
			/// 0 or more, and removes and disposes it once the latest stored value reaches 100. For
			/// example, a run reporting 0, 40 and then 100 creates, updates and then removes one
			/// bar.
			/// </summary>
			private void AsyncSetPercentComplete(int value)
			{
				AnalyzerView treeView = (AnalyzerView)this.TreeView;

				if (this.percentComplete >= 0 && this.progressBar == null)
				{
					this.progressBar = new ProgressBar();
					windowManager.StatusBar.Controls.Add(this.progressBar);
				}

				this.progressBar.Value = value;

				if (this.percentComplete >= 100 && this.progressBar != null)
				{
					windowManager.StatusBar.Controls.Remove(this.progressBar);
					this.progressBar.Dispose();
					this.progressBar = null;
				}
			}

			/// <summary>
			/// Runs on the UI thread. It swaps in the result nodes inside BeginUpdate and
			/// EndUpdate, expands the node only when there are results, and restores the idle image
			/// 164.
			/// </summary>
			private void AsyncSetContent(TreeNode[] value)
			{
				TreeView treeView = this.TreeView;
				if (treeView != null)
				{
					try
					{
						treeView.BeginUpdate();
						this.Nodes.Clear();
						this.Nodes.AddRange(value);
					}
					finally
					{
						treeView.EndUpdate();
					}

					if (value.Length > 0)
						this.Expand();
				}

				this.ImageIndex = this.SelectedImageIndex = 164;
			}
		}

		/// <summary>
		/// Lists what a module, assembly, method, type or namespace depends on, grouped under one
		/// node per assembly that defines each dependency.
		/// </summary>
		private class DependOnItem : ActionItem
		{
			private object value;

			public DependOnItem(object value)
			{
				this.value = value;
				this.Text = @"Depend On";
				// Placeholder child so the node shows an expand glyph before any work has been
				// done. Start clears it.
				this.Nodes.Add(new AnalyzerItem());
			}

			protected override void Worker()
			{
				this.PercentComplete = 0;

				// For a module or assembly, the new result nodes get that assembly as their
				// context, so their own actions scan only it.
				IAssembly context = null;

				IModule module = value as IModule;
				if (module != null)
					context = module.Assembly;

				IAssembly assembly = value as IAssembly;
				if (assembly != null)
					context = assembly;

				IAssemblyManager assemblyManager = AssemblyManager;

				IAssemblyResolver resolver = assemblyManager.Resolver;
				try
				{
					assemblyManager.Resolver = new AssemblyResolver(resolver);

					DependOnEnumerator enumerator = this.GetEnumerator();
					if (enumerator != null)
					{
						// Maps each assembly reference to an ArrayList of member nodes. Each key
						// gives one group node when the results are built.
						SortedList analyzerItemList = new SortedList();

						while (enumerator.MoveNext() && !this.Abort)
						{
							if (enumerator.IsDependency)
							{
								IAssemblyReference reference = null;
								AnalyzerItem item = null;

								// A dependency is filed under the assembly of the type itself, or,
								// for a member, under the assembly of its declaring type. Entries
								// with no assembly reference are skipped.
								ITypeReference typeReference = enumerator.Current as ITypeReference;
								if (typeReference != null)
								{
									reference = Helper.GetAssemblyReference(typeReference);
									item = AnalyzerHelper.CreateNode(typeReference);
									item.AddVerbs(context);
								}

								IMemberReference memberReference = enumerator.Current as IMemberReference;
								if (memberReference != null)
								{
									reference = Helper.GetAssemblyReference(memberReference.DeclaringType as ITypeReference);
									item = AnalyzerHelper.CreateNode(memberReference);
									item.AddVerbs(context);
								}

								if (reference != null)
								{
									ArrayList items = null;

									if (analyzerItemList.Contains(reference))
									{
										items = (ArrayList) analyzerItemList[reference];
									}
									else
									{
										items = new ArrayList(0);
										analyzerItemList.Add(reference, items);
									}

									items.Add(item);
								}
							}

							// Progress is reported after every enumerated entry, not only after
							// dependencies.
							this.PercentComplete = enumerator.PercentComplete;
							System.Windows.Forms.Application.DoEvents();
						}

						// Results are published only when the loop finished without a cancel. Each
						// group's members are sorted by text and placed under a new assembly node.
						if (!Abort)
						{
							TreeNode[] nodes = new TreeNode[analyzerItemList.Count];

							int index = 0;
							IDictionaryEnumerator enumeratorResult = analyzerItemList.GetEnumerator();
							while (enumeratorResult.MoveNext())
							{
								DictionaryEntry entry = (DictionaryEntry) enumeratorResult.Current;
								IAssemblyReference assemblyReferenceResult = (IAssemblyReference) entry.Key;

								AnalyzerItem analyzerItem = AnalyzerHelper.CreateNode(assemblyReferenceResult);
								nodes[index++] = analyzerItem;

								ArrayList itemList = (ArrayList) entry.Value;
								itemList.Sort();

								foreach (AnalyzerItem memberItem in itemList)
								{
									analyzerItem.Nodes.Add(memberItem);
								}
							}

							this.SetContent(nodes);
						}
					}
				}
				catch (Exception exception)
				{
					this.SetContent(new TreeNode[] { new ExceptionItem(exception) });
				}
				finally
				{
					assemblyManager.Resolver = resolver;
				}

				this.PercentComplete = 100;
				System.Windows.Forms.Application.DoEvents();
			}

			/// <summary>
			/// Picks the enumerator by the value's kind in this order: module, assembly, method,
			/// type, namespace. Method and type references are used only when they resolve. Any
			/// other value returns null, and then no content is set.
			/// </summary>
			private DependOnEnumerator GetEnumerator()
			{
				IModule module = value as IModule;
				if (module != null)
					return new DependOnEnumerator(module);

				IAssembly assembly = value as IAssembly;
				if (assembly != null)
					return new DependOnEnumerator(assembly);

				IMethodReference reference1 = value as IMethodReference;
				if (reference1 != null)
				{
					IMethodDeclaration declaration = reference1.Resolve();
					if (declaration != null)
						return new DependOnEnumerator(declaration);
				}

				ITypeReference reference2 = value as ITypeReference;
				if (reference2 != null)
				{
					ITypeDeclaration declaration = reference2.Resolve();
					if (declaration != null)
						return new DependOnEnumerator(declaration);
				}

				INamespace @namespace = value as INamespace;
				if (@namespace != null)
					return new DependOnEnumerator(@namespace);

				return null;
			}
		}

		/// <summary>
		/// Finds members that use the value by enumerating every loaded assembly, or only the
		/// context assembly when one is given.
		/// </summary>
		private class UsedByItem : ActionItem
		{
			private object value;
			private IAssembly context;

			public UsedByItem(object value, object context)
			{
				this.value = value;
				this.context = (IAssembly)context;
				// The context is cast to IAssembly, and when present its string form is shown in
				// the caption, for example "Used By (" + context + ")".
				this.Text = (this.context == null) ? @"Used By" : @"Used By (" + context + @")";
				this.Nodes.Add(new AnalyzerItem());
			}

			protected override void Worker()
			{
				this.PercentComplete = 0;

				IAssemblyManager assemblyManager = AssemblyManager;

				IAssembly[] assemblies = null;
				if (this.context != null)
					assemblies = new IAssembly[] { context };
				else
				{
					assemblies = new IAssembly[assemblyManager.Assemblies.Count];
					assemblyManager.Assemblies.CopyTo(assemblies, 0);
				}

				ArrayList items = new ArrayList();
				bool sort = true;

				IAssemblyResolver resolver = assemblyManager.Resolver;
				try
				{
					assemblyManager.Resolver = new AssemblyResolver(resolver);

					UsedByEnumerator enumerator = new UsedByEnumerator(this.value, assemblies);

					while (enumerator.MoveNext() && !this.Abort)
					{
						try
						{
							// When the value is a type, members that the type itself declares are
							// left out.
							if (enumerator.IsCallee && !this.IsDeclaringType(value, enumerator.Current))
							{
								AnalyzerItem item = AnalyzerHelper.CreateNode(enumerator.Current);
								item.AddVerbs(this.context);
								items.Add(item);
							}
						}
						catch (Exception exception)
						{
							items.Add(new ExceptionItem(exception));
							sort = false;
						}

						this.PercentComplete = enumerator.PercentComplete;
						System.Windows.Forms.Application.DoEvents();
					}
				}
				finally
				{
					assemblyManager.Resolver = resolver;
				}

				if (!this.Abort)
				{
					if (sort)
						items.Sort();

					TreeNode[] nodes = new TreeNode[items.Count];
					items.CopyTo(nodes);
					this.SetContent(nodes);
				}

				this.PercentComplete = 100;
				System.Windows.Forms.Application.DoEvents();
			}

			/// <summary>
			/// True only when declaringType is a type reference, member is a member reference, and
			/// the member's declaring type equals that type.
			/// </summary>
			private bool IsDeclaringType(object declaringType, object member)
			{
				ITypeReference typeReference = declaringType as ITypeReference;
				IMemberReference memberReference = member as IMemberReference;

				if ((typeReference != null) && (memberReference != null) && typeReference.Equals(memberReference.DeclaringType))
					return true;

				return false;
			}
		}

		/// <summary>
		/// Finds members whose signatures expose a type: fields of that type, methods returning it
		/// or taking it as a parameter, properties of it or indexed by it, and events of it.
		/// </summary>
		private class ExposedByItem : ActionItem
		{
			private ITypeReference value;
			private IAssembly context;

			public ExposedByItem(ITypeReference value, object context)
			{
				this.value = value;
				this.context = (IAssembly)context;
				this.Text = (this.context == null) ? @"Exposed By" : @"Exposed By (" + context + @")";
				this.Nodes.Add(new AnalyzerItem());
			}

			protected override void Worker()
			{
				this.PercentComplete = 0;

				ArrayList fieldAnalyzerItemList = new ArrayList();
				ArrayList returnAnalyzerItemList = new ArrayList();
				ArrayList propertyAnalyzerItemList = new ArrayList();
				ArrayList eventAnalyzerItemList = new ArrayList();

				IAssemblyManager assemblyManager = AssemblyManager;

				IAssembly[] assemblies = null;
				if (this.context != null)
					assemblies = new IAssembly[] { context };
				else
				{
					assemblies = new IAssembly[assemblyManager.Assemblies.Count];
					assemblyManager.Assemblies.CopyTo(assemblies, 0);
				}

				int refreshCount = 0;
				// Walks declarations in the chosen assemblies. The two flags are passed through to
				// MemberEnumerator.
				MemberEnumerator enumerator = new MemberEnumerator(assemblies, false, true);

				while (enumerator.MoveNext() && !this.Abort)
				{
					IMemberDeclaration current = enumerator.Current as IMemberDeclaration;
					if (current != null)
					{
						// A member is skipped only when its declaring type is an enumeration and
						// is the type being searched for.
						if (!Helper.IsEnumeration(current.DeclaringType as ITypeReference) || !value.Equals(current.DeclaringType))
						{
							IFieldDeclaration fieldDeclaration = current as IFieldDeclaration;
							// Types are compared through GetGenericType, so a reference carrying a
							// GenericType is compared by that instead.
							if (fieldDeclaration != null && value.Equals(GetGenericType(fieldDeclaration.FieldType)))
								fieldAnalyzerItemList.Add(fieldDeclaration);

							IMethodDeclaration methodDeclaration = current as IMethodDeclaration;
							if (methodDeclaration != null)
							{
								// A method whose return type matches is added once. Otherwise the
								// parameters are checked, and the loop stops at the first match so
								// a method is never added twice.
								if (value.Equals(GetGenericType(methodDeclaration.ReturnType.Type)))
									returnAnalyzerItemList.Add(methodDeclaration);
								else
								{
									foreach (IParameterDeclaration parameterDeclaration in methodDeclaration.Parameters)
									{
										if (value.Equals(GetGenericType(parameterDeclaration.ParameterType)))
										{
											returnAnalyzerItemList.Add(methodDeclaration);
											break;
										}
									}
								}
							}

							IPropertyDeclaration propertyDeclaration = current as IPropertyDeclaration;
							if (propertyDeclaration != null)
							{
								if (value.Equals(GetGenericType(propertyDeclaration.PropertyType)))
								{
									propertyAnalyzerItemList.Add(propertyDeclaration);
									// A matching property takes over its accessors: the getter and
									// setter are removed from the method list, so they appear only
									// under the property. Events do the same with their three
									// methods.
									this.RemoveItem(returnAnalyzerItemList, propertyDeclaration.GetMethod);
									this.RemoveItem(returnAnalyzerItemList, propertyDeclaration.SetMethod);
								}
								else
								{
									foreach (IParameterDeclaration parameterDeclaration in propertyDeclaration.Parameters)
									{
										if (value.Equals(GetGenericType(parameterDeclaration.ParameterType)))
										{
											propertyAnalyzerItemList.Add(propertyDeclaration);
											this.RemoveItem(returnAnalyzerItemList, propertyDeclaration.GetMethod);
											this.RemoveItem(returnAnalyzerItemList, propertyDeclaration.SetMethod);
											break;
										}
									}
								}
							}

							IEventDeclaration eventDeclaration = current as IEventDeclaration;
							if (eventDeclaration != null)
							{
								if (value.Equals(GetGenericType(eventDeclaration.EventType)))
								{
									eventAnalyzerItemList.Add(eventDeclaration);
									this.RemoveItem(returnAnalyzerItemList, eventDeclaration.AddMethod);
									this.RemoveItem(returnAnalyzerItemList, eventDeclaration.RemoveMethod);
									this.RemoveItem(returnAnalyzerItemList, eventDeclaration.InvokeMethod);
								}
							}
						}
					}

					// Progress and DoEvents run once per 100 enumerated members instead of for
					// every member.
					if (++refreshCount == 100)
					{
						this.PercentComplete = enumerator.PercentComplete;
						System.Windows.Forms.Application.DoEvents();
						refreshCount = 0;
					}
				}

				// Each category is sorted on its own. Fields, methods, properties and events are
				// then concatenated in that order.
				if (!this.Abort)
				{
					fieldAnalyzerItemList.Sort();
					returnAnalyzerItemList.Sort();
					propertyAnalyzerItemList.Sort();
					eventAnalyzerItemList.Sort();
				}

				if (!this.Abort)
				{
					ArrayList analyzerList = new ArrayList();
					analyzerList.AddRange(this.CreateList(fieldAnalyzerItemList));
					analyzerList.AddRange(this.CreateList(returnAnalyzerItemList));
					analyzerList.AddRange(this.CreateList(propertyAnalyzerItemList));
					analyzerList.AddRange(this.CreateList(eventAnalyzerItemList));

					TreeNode[] nodes = new TreeNode[analyzerList.Count];
					analyzerList.CopyTo(nodes);
					this.SetContent(nodes);
				}

				this.PercentComplete = 100;
				System.Windows.Forms.Application.DoEvents();
			}

			/// <summary>
			/// Returns the reference's GenericType when one is set. Otherwise the type is returned
			/// unchanged.
			/// </summary>
			private IType GetGenericType(IType type)
			{
				ITypeReference typeReference = type as ITypeReference;
				if (typeReference != null && typeReference.GenericType != null)
					type = typeReference.GenericType;

				return type;
			}

			/// <summary>
			/// Appends a node for the declaration. A NullReferenceException adds an ExceptionItem
			/// instead and clears the caller's sort flag through the ref parameter.
			/// </summary>
			private void AddItem(ArrayList list, IMemberDeclaration value, ref bool sort)
			{
				try
				{
					list.Add(AnalyzerHelper.CreateNode(value));
				}
				catch (NullReferenceException exception)
				{
					sort = false;
					list.Add(new ExceptionItem(exception));
				}
			}

			/// <summary>
			/// Removes an accessor's resolved declaration from the list. A null reference or one
			/// that does not resolve changes nothing.
			/// </summary>
			private void RemoveItem(ArrayList list, IMethodReference methodReference)
			{
				if (methodReference != null)
				{
					IMethodDeclaration declaration = methodReference.Resolve();
					if (declaration != null)
						list.Remove(declaration);
				}
			}

			/// <summary>
			/// Turns the sorted declarations into tree nodes in the same order. A
			/// NullReferenceException for one entry becomes an ExceptionItem at that position.
			/// </summary>
			private ICollection CreateList(IEnumerable enumerable)
			{
				ArrayList items = new ArrayList();

				foreach (IMemberDeclaration memberDeclaration in enumerable)
				{
					try
					{
						items.Add(AnalyzerHelper.CreateNode(memberDeclaration));
					}
					catch (NullReferenceException exception)
					{
						items.Add(new ExceptionItem(exception));
					}
				}

				return items;
			}
		}

		/// <summary>
		/// Finds methods whose IL creates the type, either through newobj of one of its
		/// constructors or through initobj of the type itself.
		/// </summary>
		private class InstantiatedByItem : ActionItem
		{
			private ITypeReference value;
			private IAssembly context;

			public InstantiatedByItem(ITypeReference value, object context)
			{
				this.value = value;
				this.context = (IAssembly)context;
				this.Text = (this.context == null) ? @"Instantiated By" : @"Instantiated By (" + context + @")";
				this.Nodes.Add(new AnalyzerItem());
			}

			protected override void Worker()
			{
				this.PercentComplete = 0;

				ArrayList items = new ArrayList();
				bool sort = true;

				IAssemblyManager assemblyManager = AssemblyManager;

				IAssembly[] assemblies = null;
				if (this.context != null)
					assemblies = new IAssembly[] { context };
				else
				{
					assemblies = new IAssembly[assemblyManager.Assemblies.Count];
					assemblyManager.Assemblies.CopyTo(assemblies, 0);
				}

				int refreshCount = 0;
				MemberEnumerator enumerator = new MemberEnumerator(assemblies, false, true);

				while (enumerator.MoveNext() && !this.Abort)
				{
					IMethodDeclaration current = enumerator.Current as IMethodDeclaration;
					if (current != null)
					{
						IMethodBody methodBody = current.Body as IMethodBody;
						if (methodBody != null)
						{
							IInstructionCollection instructions = methodBody.Instructions;
							for (int index = 0; index < instructions.Count; index++)
							{
								IInstruction instruction = instructions[index];

								IType typeReference = null;

								// For newobj, the operand must be a method named ".ctor", and its
								// declaring type is taken, or that type's GenericType when one is
								// set.
								if (instruction.Code == Code.Newobj)
								{
									IMethodReference methodReference = instruction.Value as IMethodReference;
									if (methodReference != null && methodReference.Name == @".ctor")
									{
										typeReference = methodReference.DeclaringType;

										ITypeReference targetReference = typeReference as ITypeReference;
										if (targetReference != null && targetReference.GenericType != null)
											typeReference = targetReference.GenericType;
									}
								}

								if (instruction.Code == Code.Initobj)
								{
									typeReference = instruction.Value as IType;

									ITypeReference targetReference = typeReference as ITypeReference;
									if (targetReference != null && targetReference.GenericType != null)
										typeReference = targetReference.GenericType;
								}

								// The first matching instruction adds the method and ends the scan
								// of its body, so each method is listed at most once.
								if (typeReference != null && typeReference.Equals(this.value))
								{
									try
									{
										items.Add(AnalyzerHelper.CreateNode(current));
									}
									catch (NullReferenceException exception)
									{
										sort = false;
										items.Add(new ExceptionItem(exception));
									}

									break;
								}
							}
						}
					}

					if (++refreshCount == 100)
					{
						this.PercentComplete = enumerator.PercentComplete;
						System.Windows.Forms.Application.DoEvents();
						refreshCount = 0;
					}
				}

				if (!this.Abort)
				{
					if (sort)
						items.Sort();

					TreeNode[] nodes = new TreeNode[items.Count];
					items.CopyTo(nodes);
					this.SetContent(nodes);
				}

				this.PercentComplete = 100;
				System.Windows.Forms.Application.DoEvents();
			}
		}

		/// <summary>
		/// Finds methods that store to the field, or that take its address and pass it straight to
		/// a call whose last parameter is a reference type.
		/// </summary>
		private class AssignedByItem : ActionItem
		{
			private IFieldReference value;
			private IAssembly context;

			public AssignedByItem(IFieldReference value, object context)
			{
				this.value = value;
				this.context = (IAssembly)context;
				this.Text = (this.context == null) ? @"Assigned By" : @"Assigned By (" + context + @")";
				this.Nodes.Add(new AnalyzerItem());
			}

			protected override void Worker()
			{
				this.PercentComplete = 0;

				ArrayList items = new ArrayList();
				bool sort = true;

				IAssemblyManager assemblyManager = AssemblyManager;

				IAssembly[] assemblies = null;
				if (this.context != null)
					assemblies = new IAssembly[] { context };
				else
				{
					assemblies = new IAssembly[assemblyManager.Assemblies.Count];
					assemblyManager.Assemblies.CopyTo(assemblies, 0);
				}

				int refreshCount = 0;
				MemberEnumerator enumerator = new MemberEnumerator(assemblies, false, true);

				while (enumerator.MoveNext() && !this.Abort)
				{
					IMethodDeclaration current = enumerator.Current as IMethodDeclaration;
					if (current != null)
					{
						IMethodBody methodBody = current.Body as IMethodBody;
						if (methodBody != null)
						{
							IInstructionCollection instructions = methodBody.Instructions;
							for (int index = 0; index < instructions.Count; index++)
							{
								IInstruction instruction = instructions[index];

								IFieldReference fieldReference = null;
								bool result = false;

								// Only three opcodes matter here. Any other instruction leaves
								// result false and the scan moves on.
								switch (instruction.Code)
								{
									// ldflda counts only when the very next instruction is a call
									// whose last parameter has a reference type. For example,
									// ldflda on the field followed by a call to M(ref int) counts.
									// A ldflda that is the last instruction of the body never
									// does.
									case Code.Ldflda:
										fieldReference = GetGenericFieldReference(instruction.Value);
										if (fieldReference != null && fieldReference.Equals(this.value))
										{
											if (index + 1 < instructions.Count)
											{
												IInstruction nextInstruction = instructions[index + 1];
												if (nextInstruction.Code == Code.Call)
												{
													IMethodReference methodReference = nextInstruction.Value as IMethodReference;
													if (methodReference != null && methodReference.Parameters.Count > 0)
													{
														IParameterDeclaration parameterDeclaration = methodReference.Parameters[methodReference.Parameters.Count - 1];
														if (parameterDeclaration.ParameterType is IReferenceType)
														{
															result = true;
														}
													}
												}
											}
										}

										break;

									// Instance and static stores both count, compared against the
									// field's GenericField when one is set.
									case Code.Stfld:
									case Code.Stsfld:

										fieldReference = GetGenericFieldReference(instruction.Value);
										if (fieldReference != null && fieldReference.Equals(this.value))
											result = true;

										break;
								}

								if (result)
								{
									try
									{
										items.Add(AnalyzerHelper.CreateNode(current));
									}
									catch (NullReferenceException exception)
									{
										sort = false;
										items.Add(new ExceptionItem(exception));
									}

									// One hit is enough to list the method, so the rest of its
									// instructions are skipped.
									break;
								}
							}
						}
					}

					if (++refreshCount == 100)
					{
						this.PercentComplete = enumerator.PercentComplete;
						System.Windows.Forms.Application.DoEvents();
						refreshCount = 0;
					}
				}

				if (!this.Abort)
				{
					if (sort)
						items.Sort();

					TreeNode[] nodes = new TreeNode[items.Count];
					items.CopyTo(nodes);
					this.SetContent(nodes);
				}

				this.PercentComplete = 100;
				System.Windows.Forms.Application.DoEvents();
			}

			/// <summary>
			/// Returns the reference's GenericField when one is set, null when the value is not a
			/// field reference, and otherwise the reference itself.
			/// </summary>
			private static IFieldReference GetGenericFieldReference(object value)
			{
				IFieldReference result = value as IFieldReference;
				if (result != null && result.GenericField != null)
					result = result.GenericField;

				return result;
			}
		}

		/// <summary>
		/// Lists the fields and methods of a module or assembly that carry DllImportAttribute,
		/// grouped under one node per imported library name.
		/// </summary>
		private class ModuleImportItem : ActionItem
		{
			private object value;

			public ModuleImportItem(object value)
			{
				this.value = value;
				this.Text = @"Module Import";
				this.Nodes.Add(new AnalyzerItem());
			}

			protected override void Worker()
			{
				this.PercentComplete = 0;

				IAssembly context = null;
				MemberEnumerator memberEnumerator = null;

				// Only modules and assemblies get an enumerator. For other values the loop is
				// skipped and an empty result is published.
				IModule module = value as IModule;
				if (module != null)
				{
					memberEnumerator = new MemberEnumerator(new IModule[] { module });
					context = module.Assembly;
				}

				IAssembly assembly = value as IAssembly;
				if (assembly != null)
				{
					memberEnumerator = new MemberEnumerator(new IAssembly[] { assembly });
					context = assembly;
				}

				IAssemblyManager assemblyManager = AssemblyManager;

				IAssemblyResolver resolver = assemblyManager.Resolver;
				try
				{
					assemblyManager.Resolver = new AssemblyResolver(resolver);

					SortedList sortedList = new SortedList();

					if (memberEnumerator != null)
					{
						while (memberEnumerator.MoveNext() && !this.Abort)
						{
							String moduleName = null;
							AnalyzerItem item = null;

							IFieldDeclaration fieldDeclaration = memberEnumerator.Current as IFieldDeclaration;
							if (fieldDeclaration != null)
							{
								moduleName = GetImportModuleName(fieldDeclaration);
								item = AnalyzerHelper.CreateNode(fieldDeclaration);
								item.AddVerbs(context);
							}

							IMethodDeclaration methodDeclaration = memberEnumerator.Current as IMethodDeclaration;
							if (methodDeclaration != null)
							{
								moduleName = GetImportModuleName(methodDeclaration);
								item = AnalyzerHelper.CreateNode(methodDeclaration);
								item.AddVerbs(context);
							}

							// Members without the attribute give a null name and are left out.
							// Members with it are collected under their library name in the
							// SortedList.
							if (moduleName != null)
							{
								ArrayList items = null;

								if (sortedList.Contains(moduleName))
								{
									items = (ArrayList) sortedList[moduleName];
								}
								else
								{
									items = new ArrayList(0);
									sortedList.Add(moduleName, items);
								}

								items.Add(item);
							}

							this.PercentComplete = memberEnumerator.PercentComplete;
							System.Windows.Forms.Application.DoEvents();
						}
					}

					if (!Abort)
					{
						// Each library name becomes a name-only module node, and its members are
						// added underneath in sorted order.
						TreeNode[] nodes = new TreeNode[sortedList.Count];

						int index = 0;
						IDictionaryEnumerator enumerator = sortedList.GetEnumerator();
						while (enumerator.MoveNext())
						{
							DictionaryEntry entry = (DictionaryEntry) enumerator.Current;
							string resultModuleName = (string) entry.Key;
							AnalyzerModuleTreeItem analyzerItem = new AnalyzerModuleTreeItem(resultModuleName);
							nodes[index++] = analyzerItem;

							ArrayList itemList = (ArrayList) entry.Value;
							itemList.Sort();

							foreach (AnalyzerItem memberItem in itemList)
							{
								analyzerItem.Nodes.Add(memberItem);
							}
						}

						this.SetContent(nodes);
					}
				}
				finally
				{
					assemblyManager.Resolver = resolver;
				}

				this.PercentComplete = 100;
				System.Windows.Forms.Application.DoEvents();
			}

			/// <summary>
			/// Reads the first constructor argument of the first DllImportAttribute found and
			/// expects it to be a string literal. Returns null when there is no attribute or it has
			/// no arguments.
			/// </summary>
			private string GetImportModuleName(ICustomAttributeProvider value)
			{
				ICustomAttribute attribute = this.GetCustomAttribute(value, @"System.Runtime.InteropServices", @"DllImportAttribute");
				if ((attribute != null) && (attribute.Arguments.Count > 0))
				{
					ILiteralExpression literalExpression = (ILiteralExpression) attribute.Arguments[0];
					return (String) literalExpression.Value;
				}

				return null;
			}

			/// <summary>
			/// Returns the first attribute whose constructor's declaring type has the given
			/// namespace and name, or null when none matches.
			/// </summary>
			private ICustomAttribute GetCustomAttribute(ICustomAttributeProvider value, string namespaceName, string name)
			{
				foreach (ICustomAttribute customAttribute in value.Attributes)
				{
					IType customAttributeType = customAttribute.Constructor.DeclaringType;
					if (AnalyzerHelper.IsType(customAttributeType, namespaceName, name))
					{
						return customAttribute;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Static helpers only. The private constructor keeps instances from being created.
		/// </summary>
		private class AnalyzerHelper
		{
			private AnalyzerHelper()
			{
			}

			/// <summary>
			/// Checks the value's interfaces in a fixed order and builds the first matching node
			/// type. A value that matches none of them throws NotSupportedException.
			/// </summary>
			public static AnalyzerItem CreateNode(object value)
			{
				ITypeReference typeReference = value as ITypeReference;
				if (typeReference != null)
					return new AnalyzerTypeReferenceTreeItem(typeReference);

				IMethodReference methodReference = value as IMethodReference;
				if (methodReference != null)
					return new AnalyzerMethodReferenceTreeItem(methodReference);

				IFieldReference fieldReference = value as IFieldReference;
				if (fieldReference != null)
					return new AnalyzerFieldReferenceTreeItem(fieldReference);

				IPropertyReference propertyReference = value as IPropertyReference;
				if (propertyReference != null)
					return new AnalyzerPropertyReferenceTreeItem(propertyReference);

				IEventReference eventReference = value as IEventReference;
				if (eventReference != null)
					return new AnalyzerEventReferenceTreeItem(eventReference);

				IAssemblyReference assemblyReference = value as IAssemblyReference;
				if (assemblyReference != null)
					return new AnalyzerAssemblyTreeItem(assemblyReference);

				IModuleReference moduleReference = value as IModuleReference;
				if (moduleReference != null)
					return new AnalyzerModuleTreeItem(moduleReference);

				INamespace namespaceItem = value as INamespace;
				if (namespaceItem != null)
					return new AnalyzerNamespaceTreeItem(namespaceItem);

				throw new NotSupportedException();
			}

			/// <summary>
			/// Matches a type reference on both name and namespace. Required and optional modifiers
			/// are unwrapped recursively to reach their element type, and every other kind of type
			/// gives false.
			/// </summary>
			public static bool IsType(IType value, string namespaceName, string name)
			{
				ITypeReference targetType = value as ITypeReference;
				if (targetType != null)
				{
					if (targetType.Name == name)
						return targetType.Namespace == namespaceName;
					return false;
				}

				IRequiredModifier requiredModifier = value as IRequiredModifier;
				if (requiredModifier != null)
					return IsType(requiredModifier.ElementType, namespaceName, name);

				IOptionalModifier optionalModifier = value as IOptionalModifier;
				if (optionalModifier != null)
					return IsType(optionalModifier.ElementType, namespaceName, name);

				return false;
			}
		}
	}
}
