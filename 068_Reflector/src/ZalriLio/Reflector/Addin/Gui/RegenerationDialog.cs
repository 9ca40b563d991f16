/*
 * Modal form that lists the assemblies to regenerate in a ProgressGrid, one row each, with the
 * controller driving their status. Regenerate starts disabled unless the dev path state is Set. In
 * that case the change-dev-path button is shown instead; it calls the supplied DevPathSetter and
 * enables Regenerate once that returns true. Clicking Regenerate raises RegenerationRequested
 * through Form1's error handling. SetStatusAnyThread lets pool threads update rows by posting to
 * this form's thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Resources;
using LoggingSupport;
using log4net;
using ns31;
using ZalriLio.Reflector.Addin.Engine;
using ZalriLio.Reflector.DevPathTools;

namespace ZalriLio.Reflector.Addin.Gui
{
	public class RegenerationDialog : Form
	{
		private static readonly ILog log = LogService2.GetLogger(StringTable2.TextAt31300Len92());
		private readonly IList<AssemblyReference> assembliesToRegenerate;
		private EventHandler regenerationRequested;
		private readonly DevPathSetter devPathSetter;
		private IContainer components;
		private Label label1;
		private FolderBrowserDialog folderBrowserDialog1;
		private Label label2;
		private Button btnRegenerate;
		private Button cancelButton;
		private ProgressGrid progressGrid;
		private Label label3;
		private Label label4;
		private SecurityButton btnChangeDevPath;

		public delegate bool DevPathSetter();

		/// <summary>
		/// Add and remove use the same compare-and-swap loop, retrying until the field is swapped
		/// from the value that was read.
		/// </summary>
		public event EventHandler RegenerationRequested
		{
			add
			{
				EventHandler handler = regenerationRequested;
				EventHandler prevHandler;
				do
				{
					prevHandler = handler;
					EventHandler newHandler = (EventHandler) Delegate.Combine(prevHandler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref regenerationRequested, newHandler, prevHandler);
				} while (handler != prevHandler);
			}
			remove
			{
				EventHandler handler = regenerationRequested;
				EventHandler prevHandler;
				do
				{
					prevHandler = handler;
					EventHandler newHandler = (EventHandler) Delegate.Remove(prevHandler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref regenerationRequested, newHandler, prevHandler);
				} while (handler != prevHandler);
			}
		}

		/// <summary>
		/// A local copy keeps the null check and the call on one delegate.
		/// </summary>
		public void InvokeRegenerationRequested()
		{
			var handler = regenerationRequested;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// InitializeComponent must run before the buttons are configured, and the grid rows are
		/// added last.
		/// </summary>
		public RegenerationDialog(IList<AssemblyReference> assembliesToRegenerate, DevPathState devPathState, DevPathSetter devPathHandler)
		{
			this.assembliesToRegenerate = assembliesToRegenerate;
			InitializeComponent();

			bool devPathIsSet = devPathState == DevPathState.Set;
			btnRegenerate.Enabled = devPathIsSet;
			btnChangeDevPath.Text = StringTable2.TextAt46966Len22();
			btnChangeDevPath.Visible = !devPathIsSet;
			devPathSetter = devPathHandler;

			InitialiseDialog();
		}

		private void InitialiseDialog()
		{
			foreach (AssemblyReference reference in assembliesToRegenerate)
			{
				progressGrid.AddRow(reference);
			}
		}

		private void OnRegenerationRequested(object sender, EventArgs e)
		{
			Form1.DoWithErrorHandling(log, this, new MethodInvoker(InvokeRegenerationRequested));
		}

		public void SetStatus(AssemblyReference assembly, ProgressStatus status)
		{
			progressGrid.SetRowStatus(assembly, status);
		}

		/// <summary>
		/// Callable from pool threads, because the row update is posted to this form's thread.
		/// </summary>
		public void SetStatusAnyThread(AssemblyReference target, ProgressStatus regenerating)
		{
			BeginInvoke(delegate { SetStatus(target, regenerating); });
		}

		/// <summary>
		/// Hides Control.BeginInvoke for MethodInvoker. Before the window handle exists the update
		/// is dropped; once posted, any exception goes to Form1.DoWithErrorHandling rather than the
		/// message loop.
		/// </summary>
		private void BeginInvoke(MethodInvoker methodInvoker)
		{
			MethodInvoker safeWrappingMethodInvoker = null;
			if (IsHandleCreated)
			{
				if (safeWrappingMethodInvoker == null)
					safeWrappingMethodInvoker = delegate { Form1.DoWithErrorHandling(log, this, methodInvoker); };

				base.BeginInvoke(safeWrappingMethodInvoker);
			}
		}

		private void OnSetAutoDevPath(object sender, EventArgs e)
		{
			// On success the change button is disabled so the dev path is not set twice from this
			// dialog.
			bool userWantsTheDevPath = devPathSetter();
			if (userWantsTheDevPath)
			{
				btnChangeDevPath.Enabled = false;
				btnRegenerate.Enabled = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. AcceptButton makes Enter trigger Regenerate, and the Cancel button
		/// closes the modal dialog through its Cancel DialogResult.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RegenerationDialog));
			label1 = new Label();
			folderBrowserDialog1 = new FolderBrowserDialog();
			label2 = new Label();
			btnRegenerate = new Button();
			cancelButton = new Button();
			label3 = new Label();
			label4 = new Label();
			progressGrid = new ProgressGrid();
			btnChangeDevPath = new SecurityButton();
			SuspendLayout();

			// label1
			label1.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			label1.Location = new Point(15, 14);
			label1.Name = StringTable2.TextAt46040Len38();
			label1.Size = new Size(378, 39);
			label1.TabIndex = 0;
			label1.Text = StringTable2.TextAt45838Len190();

			// label2
			label2.Anchor = (((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
			label2.Location = new Point(15, 324);
			label2.Name = StringTable2.TextAt41940Len44();
			label2.Size = new Size(378, 30);
			label2.TabIndex = 2;
			label2.Text = StringTable2.TextAt40994Len210();

			// btnRegenerate
			btnRegenerate.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
			btnRegenerate.Location = new Point(224, 419);
			btnRegenerate.Name = StringTable2.TextAt37968Len22();
			btnRegenerate.Size = new Size(99, 23);
			btnRegenerate.TabIndex = 5;
			btnRegenerate.Text = StringTable2.TextAt32236Len20();
			btnRegenerate.UseVisualStyleBackColor = true;

			btnRegenerate.Click += OnRegenerationRequested;

			// cancelButton
			cancelButton.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(329, 419);
			cancelButton.Name = StringTable2.TextAt131186Len30();
			cancelButton.Size = new Size(75, 23);
			cancelButton.TabIndex = 6;
			cancelButton.Text = StringTable2.TextAt12868Len12();
			cancelButton.UseVisualStyleBackColor = true;

			// label3
			label3.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
			label3.Location = new Point(37, 374);
			label3.Name = StringTable2.TextAt20940Len12();
			label3.Size = new Size(356, 32);
			label3.TabIndex = 2;
			label3.Text = StringTable2.TextAt161788Len212();

			// label4
			label4.Anchor = (((AnchorStyles.Bottom | AnchorStyles.Left)));
			label4.Image = ((Image) (resources.GetObject(StringTable2.TextAt34710Len54())));
			label4.Location = new Point(15, 374);
			label4.Name = StringTable2.TextAt34710Len42();
			label4.Size = new Size(16, 16);
			label4.TabIndex = 9;

			// progressGrid
			progressGrid.Anchor = ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
			progressGrid.Location = new Point(18, 48);
			progressGrid.Name = StringTable2.TextAt170524Len28();
			progressGrid.Size = new Size(386, 248);
			progressGrid.TabIndex = 1;

			// btnChangeDevPath
			btnChangeDevPath.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
			btnChangeDevPath.Location = new Point(82, 419);
			btnChangeDevPath.Name = StringTable2.TextAt157304Len38();
			btnChangeDevPath.Size = new Size(127, 23);
			btnChangeDevPath.TabIndex = 5;

			btnChangeDevPath.Click += OnSetAutoDevPath;

			// RegenerationDialog
			AcceptButton = btnRegenerate;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = cancelButton;
			ClientSize = new Size(419, 454);
			Controls.Add(label4);
			Controls.Add(progressGrid);
			Controls.Add(btnChangeDevPath);
			Controls.Add(btnRegenerate);
			Controls.Add(cancelButton);
			Controls.Add(label3);
			Controls.Add(label2);
			Controls.Add(label1);
			Icon = ((Icon) (resources.GetObject(StringTable2.TextAt243488Len20())));
			MinimumSize = new Size(400, 400);
			Name = StringTable2.TextAt31356Len36();
			StartPosition = FormStartPosition.CenterParent;
			Text = StringTable2.TextAt32236Len42();
			ResumeLayout(false);
		}
	}
}
