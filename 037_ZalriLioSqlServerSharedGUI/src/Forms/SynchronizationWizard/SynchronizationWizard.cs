using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard
{
	/// <summary>
	/// The wizard's body, hosted by SynchronizationWizardWindow: the project header, the step list,
	/// the controller's current page, and Back, Next (Deploy on the last page) and Cancel. The
	/// controller decides the pages and runs their actions; Next after the last page, and Cancel
	/// when nothing runs, end the wizard through the window's close action.
	/// </summary>
	internal sealed class SynchronizationWizard : UserControl
	{
		private readonly IContainer components = new Container();
		private readonly ISynchronizationWizardController m_Controller;
		private readonly Action m_Close;
		private readonly Panel m_PagePanel = new Panel { Dock = DockStyle.Fill };
		private readonly Label m_Progress = new Label { AutoSize = true, Margin = new Padding(3, 9, 3, 3) };
		private readonly Button m_Back = new Button { Text = "< &Back" };
		private readonly Button m_Next = new Button { AutoSize = true };
		private readonly Button m_Cancel = new Button { Text = "Cancel" };
		private CancellationTokenSource m_Running;
		private SyncWizardPage m_Current;

		public SynchronizationWizard(ISynchronizationState syncState, Action close)
		{
			m_Close = close;
			Dock = DockStyle.Fill;
			// The controller joins the container, which disposes it and its pages with this control.
			m_Controller = new SynchronizationWizardController(syncState, components);

			var steps = new DeployStepUserControlPanel { Dock = DockStyle.Left, Width = 250 };
			steps.UpdateDeployStepper(m_Controller.DeployStepUserControl);
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
			buttons.Controls.AddRange(new Control[] { m_Cancel, m_Next, m_Back, m_Progress });
			Controls.Add(m_PagePanel);
			Controls.Add(steps);
			Controls.Add(buttons);
			Controls.Add(new DeploymentWizardHeaderControl { Dock = DockStyle.Top });

			m_Back.Click += (s, e) => MovePage(false);
			m_Next.Click += (s, e) => MovePage(true);
			m_Cancel.Click += (s, e) =>
			{
				if (m_Running != null)
					m_Running.Cancel();
				else
					m_Close();
			};
			// Hooked before StartWizard: the controller hands this handler to each page it shows.
			m_Controller.PageValidChanged += (s, e) => m_Next.Enabled = e.IsValid;
			ShowPage(m_Controller.StartWizard());
		}

		private void ShowPage(SyncWizardPage page)
		{
			m_Current = page;
			var control = page.Page.Page;
			control.Dock = DockStyle.Fill;
			m_PagePanel.Controls.Clear();
			m_PagePanel.Controls.Add(control);
			m_Back.Enabled = !page.FirstPage;
			m_Next.Text = page.LastPage ? "&Deploy" : "&Next >";
			m_Next.Enabled = page.Page.IsValid;
		}

		/// <summary>
		/// Runs the move with the page's actions; the buttons wait meanwhile and Cancel stops the
		/// actions. A null page from Next means the last page has done its work.
		/// </summary>
		private async void MovePage(bool forward)
		{
			m_Running = new CancellationTokenSource();
			m_Back.Enabled = m_Next.Enabled = false;
			var progress = new Progress<string>(message => m_Progress.Text = message);
			// A cancelled move leaves the wizard on the page it was on.
			var page = m_Current;
			try
			{
				page = forward
					? await m_Controller.NextPage(progress, m_Running.Token)
					: await m_Controller.PrevPage(progress, m_Running.Token);
				if (page == null)
				{
					m_Close();
					return;
				}
			}
			catch (OperationCanceledException)
			{
			}
			finally
			{
				m_Running = null;
				m_Progress.Text = string.Empty;
			}
			ShowPage(page);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				components.Dispose();
			base.Dispose(disposing);
		}
	}
}
