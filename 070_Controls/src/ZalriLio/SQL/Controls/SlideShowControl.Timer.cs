namespace ZalriLio.SQL.Controls
{
	/// <summary>
	/// The slide show's timer half, written from its constructor and InitializeComponent: each
	/// slide shows for its Duration, then the next one, after the last the first again.
	/// </summary>
	public partial class SlideShowControl
	{
		private int m_Alpha;

		private void StopWatch_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			_selectedIndex = (_selectedIndex + 1) % _items.Count;
			StopWatch.Interval = CurrentSlide().Duration;
			Invalidate();
		}
	}
}
