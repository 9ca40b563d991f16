namespace ZalriLio.Shared.Controls.UI
{
	/// <summary>
	/// The note a page shows where a feature needs the Professional edition: its callers set Text
	/// and Label to the same message, and show or hide it by the edition in force. (In 069's
	/// namespace, written here beside its 087 callers.)
	/// </summary>
	public class RequiresProfessionalControl : System.Windows.Forms.Label
	{
		public string Label
		{
			get { return Text; }
			set { Text = value; }
		}
	}
}
