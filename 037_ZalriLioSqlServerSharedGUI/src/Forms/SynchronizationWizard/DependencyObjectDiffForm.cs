using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Shared.Model.Schema;
using ZalriLio.Honeycomb.Winforms;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.SqlServer.SharedGUI.Model.Schema;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard
{
	/// <summary>
	/// Dialog showing the SQL of a dependent object on both sides, left beside right. The side-by-
	/// side difference viewer is not in this build, so the two scripts are shown as plain text.
	/// </summary>
	internal sealed class DependencyObjectDiffForm : BaseForm
	{
		public DependencyObjectDiffForm(ISchemaDifferenceRow difference)
		{
			var left = new StringBuilder();
			var right = new StringBuilder();
			ITextualDifferences textualDifferences = difference.CreateTextualDifferences();
			foreach (var line in textualDifferences.ComparisonStrings)
			{
				if (line.LeftStringPresent) left.AppendLine(line.LeftString);
				if (line.RightStringPresent) right.AppendLine(line.RightString);
			}

			var split = new SplitContainer { Dock = DockStyle.Fill };
			split.Panel1.Controls.Add(MakeScriptBox(left.ToString()));
			split.Panel2.Controls.Add(MakeScriptBox(right.ToString()));
			var okButton = new HoneycombButton { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Size = new Size(87, 27) };
			var buttonBar = new Panel { Dock = DockStyle.Bottom, Height = 37, Padding = new Padding(5, 5, 20, 5), BackColor = HoneycombColors.Gray6 };
			buttonBar.Controls.Add(okButton);

			Controls.Add(split);
			Controls.Add(buttonBar);
			AcceptButton = okButton;
			ClientSize = new Size(900, 600);
			MinimizeBox = false;
			Text = DifferenceUtils.GetFullyQualifiedName(difference);
		}

		private static TextBox MakeScriptBox(string text)
		{
			return new TextBox
			{
				Dock = DockStyle.Fill,
				Multiline = true,
				ReadOnly = true,
				ScrollBars = ScrollBars.Both,
				WordWrap = false,
				BackColor = SystemColors.Window,
				Font = new Font("Courier New", 9.75F),
				Text = text
			};
		}
	}
}
