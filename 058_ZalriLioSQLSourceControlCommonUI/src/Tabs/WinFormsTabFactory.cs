/*
 * Creates the control for each tab page. The commit and get-latest tabs are WinForms controls
 * given shared white, fill-docked styling, and the commit control is wrapped together with a
 * progress control. The migrations, pre/post scripts, locking and setup tabs are WPF controls
 * bound to a view model from the service locator and hosted in a fill-docked panel.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit;
using ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Retrieve;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.UI.WPF.ViewModels.Migrations;
using ZalriLio.SQLSourceControl.UI.WPF.ViewModels.ObjectLocking;
using ZalriLio.SQLSourceControl.UI.WPF.ViewModels.PrePostScripts;
using ZalriLio.SQLSourceControl.UI.WPF.ViewModels;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using WpfControls = ZalriLio.SQLSourceControl.UI.WPF.Controls;

namespace ZalriLio.SQLSourceControl.CommonUI.Tabs
{
	internal sealed class WinFormsTabFactory : IWinFormsTabFactory
	{
		public Control CreateCommitTab()
		{
			var control = new ToCommitTabControl {Name = "m_ToCommitTabControl"};
			SetCommonProperties(control);
			// The first factory returns the single control built above on every call; the second
			// builds a new CommitProgressControl on each call.
			return new CommitTabAndProgress(() => control, () => new CommitProgressControl());
		}

		public Control CreateGetLatestTab()
		{
			var control = new ToRetrieveTabControl {Name = "m_ToRetrieveTabControl"};
			SetCommonProperties(control);
			return control;
		}

		private void SetCommonProperties(Control control)
		{
			control.BackColor = Color.White;
			control.Dock = DockStyle.Fill;
			// The trailing byte is the GDI character set argument of this Font constructor.
			control.Font = new Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
			control.TabIndex = 0;
		}

		public Control CreateMigrationsTab()
		{
			return CreateTab<MigrationsTabViewModel>(UiStrings.MigrationsTabName, new WpfControls.MigrationsTabControl());
		}

		public Control CreatePrePostScriptsTab()
		{
			return CreateTab<PrePostScriptsTabViewModel>(UiStrings.PrePostScriptsTabName, new WpfControls.PrePostScriptsTabControl());
		}

		public Control CreateLockingTab()
		{
			return CreateTab<ObjectLockingViewModel>(UiStrings.LockingTabName, new WpfControls.ObjectLockingControl());
		}

		public Control CreateSetupTab()
		{
			return CreateTab<SetupTabViewModel>(UiStrings.SetupTabName, new WpfControls.SetupTabControl());
		}

		private static Control CreateTab<TViewModel>(string tabName, FrameworkElement mainControl)
		{
			// The view model is resolved when the tab is created and becomes the WPF control's
			// DataContext before the control is hosted.
			mainControl.DataContext = ServiceLocator.Get<TViewModel>();
		
			// ElementHost places the WPF control inside WinForms; both the host and the panel fill
			// their parent, and the panel's Text carries the tab name.
			var tab = new Panel {Text = tabName, Controls = {new ElementHost {Dock = DockStyle.Fill, Child = mainControl} }, Dock = DockStyle.Fill};

			return tab;
		}
	}
}
