/*
 * Steps through a list of Face objects by forwarding every member to a wrapped cursor and casting
 * entries to Face.
 */
namespace GraphLayout
{

	internal class FaceCursor : IDescriptor
	{
		internal GraphAlgorithms.ICursor cursor;

		internal FaceCursor(GraphAlgorithms.ObjectLinkedList faces)
		{
			cursor = faces.GetCursor();
		}

		public virtual Face GetEntry()
		{
			return (Face) cursor.Current;
		}

		/// <summary>
		/// Moves with Remove2 and, once that leaves the cursor invalid, restarts it with Reset.
		/// </summary>
		public virtual void StepForward()
		{
			Remove2();
			if (!IsValid)
				Reset();
		}

		/// <summary>
		/// Moves with Advance and restarts with Initialize once invalid.
		/// </summary>
		public virtual void StepBackward()
		{
			Advance();
			if (!IsValid)
				Initialize();
		}

		virtual public bool IsValid
		{
			get
			{
				return cursor.IsValid;
			}
		}

		public virtual void Advance()
		{
			cursor.Advance();
		}

		public virtual void Remove2()
		{
			cursor.Remove2();
		}

		public virtual void Initialize()
		{
			cursor.Initialize();
		}

		public virtual void Reset()
		{
			cursor.Reset();
		}

		virtual public object Current
		{
			get
			{
				return cursor.Current;
			}
		}

		virtual public int Size
		{
			get
			{
				return cursor.Size;
			}
		}
	}
}
