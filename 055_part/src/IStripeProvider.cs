/// <summary>
/// Describes indexed stripes, each with an extent, a tag and a brush that is handed back through
/// DisposeStripeBrush, plus a total extent.
/// </summary>
public interface IStripeProvider {
	long TotalExtent { get; }

	int StripeCount { get; }

	System.Drawing.Brush GetStripeBrush(int iStripe);

	void DisposeStripeBrush(System.Drawing.Brush brush);

	long GetStripeExtent(int iStripe);

	object GetStripeTag(int iStripe);
}

public delegate void DataEventHandler(object sender, StripeEventArgs e);

public delegate void ItemEventHandler(object sender, StripeStateEventArgs e);
