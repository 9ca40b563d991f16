namespace ZalriLio.SQLToolsUI.DeployDialog
{
	using System.Drawing;

	/// <summary>
	/// The deploy dialog's images. They are in no file: each name its callers use gives a blank
	/// 16x16 placeholder.
	/// </summary>
	internal static class DeployDialogResources
	{
		private static Bitmap Blank() => new Bitmap(16, 16);

		internal static Bitmap deploy => Blank();
		internal static Bitmap down => Blank();
		internal static Bitmap project => Blank();
		internal static Bitmap right => Blank();
	}
}
