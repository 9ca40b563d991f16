/*
 * Keeps hot spots in insertion order, maps mouse points to the topmost one containing them, and
 * tracks at most one active hot spot. Each mouse method hit tests first and then raises Activated,
 * Deactivated, Released or Hovered, passing the grid given at construction in the event args.
 */
using System;
using ZalriLio.LogRescue.Grid;

internal class HotSpotCollection: System.Collections.CollectionBase
{
	private LightweightGrid grid;
	/// <summary>
	/// Cleared only by ReleaseActiveHotSpot, which first raises Deactivated with Point.Empty as the
	/// location.
	/// </summary>
	private HotSpot activeHotSpot;

	public HotSpotCollection(LightweightGrid grid)
	{
		this.grid = grid;
	}

	public HotSpot this[int index]
	{
		get { return (HotSpot) InnerList[index]; }
	}
    
	public int Add(HotSpot hotSpot)
	{
		return InnerList.Add(hotSpot);
	}
        
	public void OnMouseDown(int x, int y)
	{
		HotSpotEventArgs e = HitTest(x, y);
		HotSpot oldActiveHotSpot = activeHotSpot;

		// Pressing a different spot deactivates the old one and then activates the new one.
		// Pressing the already active spot raises nothing.
		if (e == null || e.Item != activeHotSpot)
		{
			ReleaseActiveHotSpot();
		}
		if (e != null && e.Item != oldActiveHotSpot)
		{
			e.Item.OnActivated(e);
			activeHotSpot = e.Item;
		}
	}

	public void OnMouseUp(int x, int y)
	{
		HotSpotEventArgs e = HitTest(x, y);
		// Released is raised on whichever spot is under the pointer, even if it was not the active
		// one.
		if (e == null || e.Item != activeHotSpot)
		{
			ReleaseActiveHotSpot();
		}
		if (e != null)
			e.Item.OnReleased(e);
	}

	private void ReleaseActiveHotSpot()
	{
		if (activeHotSpot != null)
		{
			HotSpotEventArgs e = new HotSpotEventArgs(grid, activeHotSpot,
				System.Drawing.Point.Empty);
			activeHotSpot.OnDeactivated(e);
			activeHotSpot = null;
		}
	}

	public void Reset()
	{
		ReleaseActiveHotSpot();
	}

	private HotSpotEventArgs HitTest(int x, int y)
	{
		HotSpotEventArgs e;
		// Scans from the last added, so a later hot spot wins wherever regions overlap.
		for (int i = Count - 1; i >= 0; i--)
		{
			HotSpot hotSpot = this[i];
			System.Drawing.Point coordinateTranslation;
			if (hotSpot.Area.Contains(x, y))
			{
				coordinateTranslation = new System.Drawing.Point(x, y);
				// For example, point (50, 10) with translation (100, −20) reaches handlers as
				// (150, −10).
				if (hotSpot.CoordinateTranslation != System.Drawing.Point.Empty)
					coordinateTranslation.Offset(hotSpot.CoordinateTranslation.X, hotSpot.CoordinateTranslation.Y);
				e = new HotSpotEventArgs(grid, hotSpot, coordinateTranslation);
				return e;
			}
		}
		
		return null;
	}

	public void OnMouseHover(int x, int y)
	{
		HotSpotEventArgs e = HitTest(x, y);
		if (e != null)
			e.Item.OnHovered(e);
	}

	public void OnDoubleClick(int x, int y)
	{
		// Unlike OnMouseDown, this deactivates and reactivates even when the same spot is hit
		// again.
		ReleaseActiveHotSpot();
		HotSpotEventArgs e = HitTest(x, y);
		if (e != null)
		{
			e.Item.OnActivated(e);
			activeHotSpot = e.Item;
		}
	}

	public void OnMouseLeave(int x, int y)
	{
		HotSpotEventArgs e = HitTest(x, y);
		// Deactivates only while the pointer is still over the active spot.
		if (e != null && e.Item == activeHotSpot)
			ReleaseActiveHotSpot();
	}
	
}
