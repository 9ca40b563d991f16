/*
 * Keeps GraphScroller frames in insertion order in an ArrayList, with indexed read, append and
 * removal by index, and forwards the ICollection members to that list. The animated view updater
 * appends frames in playback order and consumes them from index 0.
 */
namespace App.Graph
{
	using System;
	using System.Collections;

	internal class ViewFrameCollection : IEnumerable, ICollection
	{
		private readonly IList frames;

		public ViewFrameCollection()
		{
			frames = new ArrayList();
		}

		public GraphScroller this[int index] {
			get {return frames[index] as GraphScroller;}
		}

		public IEnumerator GetEnumerator()
		{
			return frames.GetEnumerator();
		}

		public void Add(GraphScroller frame)
		{
			frames.Add(frame);
		}

		public void RemoveAt(int index)
		{
			frames.RemoveAt(index);
		}

		#region ICollection Members

		public void CopyTo(Array array, int index)
		{
			frames.CopyTo(array, index);
		}

		public int Count { get { return frames.Count; } }

		public object SyncRoot { get { return frames.SyncRoot; } }

		public bool IsSynchronized { get { return frames.IsSynchronized; } }

		#endregion
	}
}
