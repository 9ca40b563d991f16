/*
 * An empty stripe provider: no stripes, zero extent, and a null brush and tag. StripeViewer starts
 * with it until SetStripeSource replaces it.
 */
using System.Drawing;

public class StripeSource : IStripeProvider
{
	#region IStripeProvider Members

	public long TotalExtent
	{
		get { return 0; }
	}

	public int StripeCount
	{
		get { return 0; }
	}

	public Brush GetStripeBrush(int iStripe)
	{
		return null;
	}

	public void DisposeStripeBrush(Brush brush)
	{
	}

	public long GetStripeExtent(int iStripe)
	{
		return 0;
	}

	public object GetStripeTag(int iStripe)
	{
		return null;
	}

	#endregion
}
