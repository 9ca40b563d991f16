using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace DependencyTracker.Core;

/// <summary>
/// Empty form that sets only the size, icon and name, for other forms to derive from.
/// </summary>
internal class BaseForm : Form
{
	private readonly Container components;

	public BaseForm()
	{
		InitializeComponent();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		ResourceManager resourceManager = new ResourceManager(typeof(BaseForm));
		base.AutoScaleBaseSize = new Size(5, 13);
		base.ClientSize = new Size(400, 358);
		base.Icon = (Icon)resourceManager.GetObject("$this.Icon");
		base.Name = "BaseForm";
		Text = "BaseForm";
	}
}
