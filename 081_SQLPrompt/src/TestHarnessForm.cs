using System.Windows.Forms;

/// <summary>
/// The debug builds' test window, one instance, opened from the main form.
/// </summary>
internal class TestHarnessForm : Form
{
	private static TestHarnessForm instance;

	public static TestHarnessForm GetInstance()
	{
		if (instance == null || instance.IsDisposed)
		{
			instance = new TestHarnessForm();
			instance.Text = "SQL Prompt Test Harness";
		}
		return instance;
	}
}
