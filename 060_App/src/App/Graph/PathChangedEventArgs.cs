using System;
using System.Drawing;

namespace App.Graph
{
	/// <summary>
	/// EventArgs class for events which propagate a path (<see cref="P:App.Graph.PathChangedEventArgs.OldPath"></see>),
	/// a new path (<see cref="P:App.Graph.PathChangedEventArgs.NewPath"></see>), and bounding box for each
	/// path (<see cref="P:App.Graph.PathChangedEventArgs.OldPathBounds"></see> and <see cref="P:App.Graph.PathChangedEventArgs.NewPathBounds"></see>).
	/// </summary>
	public class PathChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The arrays are stored as passed, not copied. Changes the caller makes to them after
		/// raising the event show through to handlers.
		/// </summary>
		private readonly Point[] oldPath;

		private readonly Point[] newPath;

		/// <summary>
		/// Rectangle is a struct, so the bounds are copies and cannot change after construction.
		/// </summary>
		private readonly Rectangle oldPathBounds;

		private readonly Rectangle newPathBounds;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:App.Graph.PathChangedEventArgs"></see> class.<br></br>
		/// This class is only constructable within the assembly.
		/// </summary>
		/// <param name="oldPath">The path to show when the event is raised.</param>
		/// <param name="oldPathBounds">The rectangle that includes all of <paramref name="oldPath"></paramref>.</param>
		/// <param name="newPath">The path to show after this event.</param>
		/// <param name="newPathBounds">The rectangle that includes all of <paramref name="newPath"></paramref>.</param>
		internal PathChangedEventArgs(Point[] oldPath, Rectangle oldPathBounds, Point[] newPath, Rectangle newPathBounds)
		{
			// Only the paths are checked. The bounds are value types and may be Rectangle.Empty,
			// and nothing checks that they actually enclose their paths.
			if (oldPath == null)
			{
				throw new ArgumentNullException("oldPath");
			}
			if (newPath == null)
			{
				throw new ArgumentNullException("newPath");
			}
			// Callers must pass bounds that match each path, because handlers may use the bounds
			// alone to decide what to redraw.
			this.oldPath = oldPath;
			this.oldPathBounds = oldPathBounds;
			this.newPath = newPath;
			this.newPathBounds = newPathBounds;
		}

		/// <summary>
		/// Gets the path to show when the event is raised.
		/// </summary>
		/// 
		/// <value>
		/// Graph coordinates of the path.
		/// </value>
		public Point[] OldPath { get {return oldPath;}	}

		/// <summary>
		/// Gets the path that will be shown if the highlight is confirmed.
		/// </summary>
		/// 
		/// <value>
		/// Graph coordinates of the proposed path.
		/// </value>
		public Point[] NewPath { get {return newPath;} }

		/// <summary>
		/// Gets the rectangle that bounds the path in <see cref="P:App.Graph.PathChangedEventArgs.OldPath"></see>.
		/// </summary>
		/// 
		/// <value>
		/// The bounds of the entire path.
		/// </value>
		public Rectangle OldPathBounds {
			get {return oldPathBounds;} }

		/// <summary>
		/// Gets the rectangle that bounds the path in <see cref="P:App.Graph.PathChangedEventArgs.NewPath"></see>.
		/// </summary>
		/// 
		/// <value>
		/// The bounds of the entire proposed path.
		/// </value>
		public Rectangle NewPathBounds { get {return newPathBounds; } }
	}
}
