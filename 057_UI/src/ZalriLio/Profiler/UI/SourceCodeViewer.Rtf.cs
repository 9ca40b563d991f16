namespace ZalriLio.Profiler.UI
{
	internal sealed partial class SourceCodeViewer
	{
		/// <summary>
		/// Starts a block of text in the colour of its kind (OutputDefault() goes back to the
		/// default colour). It was in no file; written from its callers.
		/// </summary>
		private void OutputBlock(RtfWriter.RtfOutputBlock block)
		{
			_rtf.AppendColorIndex((int)block);
		}
	}
}
