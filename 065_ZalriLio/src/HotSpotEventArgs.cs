/*
 * Carries the hot spot that was hit, the translated pointer location and the owning grid to
 * handlers. Click is Point.Empty for deactivations.
 */
using System;
using System.Drawing;
using ZalriLio.LogRescue.Grid;

internal class HotSpotEventArgs: EventArgs
{
	HotSpot item;
	Point click;
	LightweightGrid grid;

	public HotSpotEventArgs(LightweightGrid grid, HotSpot hotSpot, Point location)
	{
		this.item = hotSpot;
		this.click = location;
		this.grid = grid;
	}

	public HotSpot Item
	{
		get { return item; }
	}

	public Point Click
	{
		get { return click; }
	}

	public LightweightGrid Grid
	{
		get { return grid; }
	}
}
