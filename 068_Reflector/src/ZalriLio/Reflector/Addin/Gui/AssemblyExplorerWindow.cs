/*
 * COM-visible tool window content that hosts the assembly tree, an upgrade button and a
 * start-debugging hint. InjectStuff must run first, because it creates the service host and every
 * child control from the supplied engine and jumper. Show and dockable frame notifications, and
 * RefreshAssemblies through BeginInvoke, all lead to HandleShowChanged. That method reloads the
 * tree, then shows either the tree and button or the hint, depending on whether any assembly is
 * loaded.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using log4net;
using Microsoft.VisualStudio.Shell.Interop;
using Adapters;
using AppSupport;
using DebuggerIntegration;
using LocalizedResources;
using ns31;
using RichTextFormatting;
using UsageReporting;
using ZalriLio.Reflector.Addin.Engine;
using ZalriLio.Reflector.Addin.Properties;
namespace ZalriLio.Reflector.Addin.Gui
{
	[ComVisible(true)]
	public class AssemblyExplorerWindow : UserControl, IVsWindowFrameNotify, IAssemblyExplorerWindow
	{
		public const string Guid = "{EB20F9BF-6D97-4F0E-AF28-99D211B7A439}";

		private static readonly ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		private AssemblyExplorerTree assemblyBrowser;
		private Label m_extraLabel;
		private IHostContext application;
		private Button BuildUpgradeButton;
		private bool m_hasSetupButton;
		
		#region IAssemblyExplorerWindow Members

		private void InjectStuff(IEngine engine, IDefinitionJumper definitionJumper)
		{
			Form1.DoWithErrorHandling(_log, this, delegate
			{
				this.application = new ServiceHost();
				
				this.assemblyBrowser = new AssemblyExplorerTree(this.application, engine, definitionJumper);
				this.assemblyBrowser.Dock = DockStyle.Fill;
				this.Controls.Add(this.assemblyBrowser);
				this.BuildUpgradeButton = new Button();
				this.BuildUpgradeButton.Text = Resources.DotNetAssemblyExplorerWindow_BuildUpgradeButtonText;
				this.BuildUpgradeButton.Dock = DockStyle.Bottom;
				this.BuildUpgradeButton.Click += (o, e) => this.OpenUpgrade(engine);
				this.UpdateBuildUpgradeButton();
				this.m_extraLabel = new System.Windows.Forms.Label();
				this.m_extraLabel.Dock = DockStyle.Fill;
				this.m_extraLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				this.m_extraLabel.Text = Messages.GetStartDebuggingHint();
				this.m_extraLabel.Visible = false;
				this.Controls.Add(this.m_extraLabel);
			});
		}

		void IAssemblyExplorerWindow.InjectStuff(IEngine engine, IDefinitionJumper definitionJumper)
		{
			InjectStuff(engine, definitionJumper);
		}

		private void UpdateBuildUpgradeButton()
		{
			// The flag keeps the button from being added twice, and the button is added only when
			// pro features are off.
			if (! this.m_hasSetupButton && !LicenceManager.EnableProFeatures)
			{
				this.Controls.Add(this.BuildUpgradeButton);
				this.m_hasSetupButton = true;
			}
		}

		private void OpenUpgrade(IEngine engine)
		{
			Form1.DoWithErrorHandling(_log, this, delegate
			{
				try
				{
					var form = new NonDeterministicNonCancellableProgressPopup();
					// ClearAssemblies runs through the progress popup. A PathAccessException from
					// it comes wrapped in TargetInvocationException and is shown together with its
					// path; any other inner exception is rethrown.
					form.RunProgress(this, StatusTexts.GetWorkingText(), new MethodInvoker(engine.ClearAssemblies), new object[0]);
				}
				catch (TargetInvocationException ex)
				{
					var ex2 = ex.InnerException as PathAccessException;
					if (ex2 == null) throw;
					MessageBoxHelper.Show(this, ResourceStrings.GetTooltipText(), ex2.GetPath());
				}
			});
		}

		#endregion

		#region IVsWindowFrameNotify Members

		public int OnShow(int frameShow)
		{
			Form1.DoWithErrorHandling(_log, this, this.HandleShowChanged);
			// Returns 0, which is S_OK, for every frame notification.
			return 0;
		}

		public int OnMove()
		{
			return 0;
		}

		public int OnSize()
		{
			return 0;
		}

		public int OnDockableChange(int fDockable)
		{
			Form1.DoWithErrorHandling(_log, this, this.HandleShowChanged);
			return 0;
		}

		private void HandleShowChanged()
		{
			this.UpdateBuildUpgradeButton();
			// Both are null until InjectStuff runs, so notifications that arrive earlier only
			// update the button.
			if (this.assemblyBrowser != null && this.application != null)
			{
				assemblyBrowser.RefreshAssemblies();
			
				bool any = application.AssemblyManager.Assemblies.Count > 0;
				// The tree and the hint label both dock to fill, so these flags decide which of
				// them occupies the window.
				assemblyBrowser.Visible = any;
				this.BuildUpgradeButton.Visible = any;
				this.m_extraLabel.Visible = !any;
			}
		}

		#endregion

		public void RefreshAssemblies()
		{
			// BeginInvoke queues the work on the control's UI thread and returns without waiting,
			// so callers on other threads never touch the controls directly.
			this.BeginInvoke(new MethodInvoker(this.HandleShowChanged));
		}
	}
}
