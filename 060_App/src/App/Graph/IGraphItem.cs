/*
 * Common base of nodes and edges. Visibility, selection and a free-form Tag object are settable,
 * while bounds and centre are read-only. The settable int RelativeAlpha has a read-only float
 * factor beside it, and three events cover changes to visibility, bounds and state.
 */
namespace App.Graph
{
	using System.Drawing;
	
	public interface IGraphItem
	{
		event VisibilityChangedHandler VisibilityChanged;
		event BoundsChangedHandler BoundsChanged;
		event StateChangedHandler StateChanged;
		bool IsVisible
		{
			get; set;
		}
		
		bool IsSelected
		{
			get; set;
		}
		
		object Tag
		{
			get; set;
		}
		
		Rectangle Bounds
		{
			get;
		}
		
		Point CentreLocation
		{
			get;
		}
		
		int RelativeAlpha
		{
			get; set;
		}
		
		float RelativeAlphaFactor
		{
			get;
		}
	}
}
