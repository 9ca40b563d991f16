/// <summary>
/// The rest of HotSpot (in no file: written from HotSpot.cs and ColumnHeaderRenderer): the shape
/// of the area it answers for, and the handler of its events.
/// </summary>
internal partial class HotSpot
{
	private HitRegionShape hitRegion;
}

/// <summary>
/// What a hot spot is: a column heading, a handle (filter box, splitter) or a grip (move).
/// </summary>
internal enum HitRegionShape
{
	Heading,
	Handle,
	Grip
}

internal delegate void HotSpotHandler(object sender, HotSpotEventArgs e);
