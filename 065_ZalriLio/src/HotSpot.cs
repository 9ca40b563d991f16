/*
 * A fixed rectangle with a hit region shape, a translation point and an arbitrary payload, plus
 * five handler slots. Owners subscribe through the events. HotSpotCollection raises them through
 * the On methods after it hit tests a mouse point. Every value is set in a constructor and only
 * exposed through getters, so a hot spot is rebuilt rather than changed when the layout moves.
 */
using System.Drawing;

internal partial class HotSpot
{
	private Rectangle area;
	/// <summary>
	/// Point.Empty means no shift. Any other value is added to the mouse point before handlers see
	/// it.
	/// </summary>
	private Point coordinateTranslation;
	/// <summary>
	/// Handed back through Data. ColumnHeaderRenderer stores the Column2 here and casts it back in
	/// its handlers.
	/// </summary>
	private object data;
	private HotSpotHandler activated;
	private HotSpotHandler deactivated;
	private HotSpotHandler pressed;
	private HotSpotHandler released;
	private HotSpotHandler hovered;

	/// <summary>
	/// With this overload the translation is Point.Empty and Data stays null.
	/// </summary>
	public HotSpot(Rectangle area, HitRegionShape hitRegion)
	{
		this.area = area;
		this.hitRegion = hitRegion;
		this.coordinateTranslation = Point.Empty;
	}

	public HotSpot(Rectangle area, HitRegionShape hitRegion, Point coordinateTranslation)
	{
		this.area = area;
		this.hitRegion = hitRegion;
		this.coordinateTranslation = coordinateTranslation;
	}

	public HotSpot(Rectangle area, HitRegionShape hitRegion, Point coordinateTranslation, object data)
	{
		this.area = area;
		this.hitRegion = hitRegion;
		this.coordinateTranslation = coordinateTranslation;
		this.data = data;
	}

	public event HotSpotHandler Activated
	{
		// Synchronized on an instance accessor locks this object, so concurrent subscribe and
		// unsubscribe calls do not lose handlers.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { activated += value; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove { activated -= value; }
	}

	public event HotSpotHandler Deactivated
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { deactivated += value; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove { deactivated -= value; }
	}

	public event HotSpotHandler Pressed
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { pressed += value; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove { pressed -= value; }
	}

	public event HotSpotHandler Released
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { released += value; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove { released -= value; }
	}

	public event HotSpotHandler Hovered
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { hovered += value; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove { hovered -= value; }
	}

	internal protected void OnActivated(HotSpotEventArgs e)
	{
		// Does nothing when nobody has subscribed. Otherwise it calls the handlers with this hot
		// spot as sender.
		if (activated != null) activated(this, e);
	}
	internal protected void OnDeactivated(HotSpotEventArgs e)
	{
		if (deactivated != null) deactivated(this, e);
	}
	internal protected void OnPressed(HotSpotEventArgs e)
	{
		if (pressed != null) pressed(this, e);
	}
	internal protected void OnReleased(HotSpotEventArgs e)
	{
		if (released != null) released(this, e);
	}
	internal protected void OnHovered(HotSpotEventArgs e)
	{
		if (hovered != null) hovered(this, e);
	}
	public Rectangle Area
	{
		get { return area; }
	}
	public HitRegionShape HitRegion
	{
		get { return hitRegion; }
	}
	public Point CoordinateTranslation
	{
		get { return coordinateTranslation; }
	}

	public object Data
	{
		get { return data; }
	}

}
