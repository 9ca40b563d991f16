/*
 * Records one sweep-line event: a kind, a coord, an interval from..to and an id. It also carries
 * an arbitrary payload and starts and ends lists that can hold other SweepEvents or Segment2
 * items. Identity is the id alone, so two events with equal ids are equal and hash alike even if
 * their coords differ.
 */
using App.Geometry;
using GraphAlgorithms;

namespace GraphLayout
{
	internal class SweepEvent
	{
		public const sbyte OpenKind = 8;
		public const sbyte CloseKind = -8;
		private double coord;
		private double from;
		private double to;
		private sbyte kind;
		private long id;
		private object payload;
		public ObjectLinkedList starts;
		public ObjectLinkedList ends;
		public SweepEvent(double coord, double from, double to, sbyte kind, long id)
		{
			this.coord = coord;
			this.from = from;
			this.to = to;
			this.kind = kind;
			this.id = id;
			starts = new ObjectLinkedList();
			ends = new ObjectLinkedList();
		}

		public override bool Equals(object @object)
		{
			if (@object is SweepEvent)
			{
				return ((SweepEvent)@object).id == id;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Folds the 64-bit id into 32 bits by XOR of its high and low halves. Id 5 gives 5,
			// and id 2^32 + 1 gives 2^32, which truncates to 0.
			return (int)(id ^ (long)((ulong)id >> 32));
		}

		public virtual void AddTo(bool atStart, SweepEvent other)
		{
			if (atStart)
			{
				starts.Add(other);
			}
			else
			{
				ends.Add(other);
			}
		}

		public virtual void AddItem(bool atStart, Segment2 segment)
		{
			if (atStart)
			{
				starts.Add(segment);
			}
			else
			{
				ends.Add(segment);
			}
		}

		/// <summary>
		/// Appends segment only if no entry is the same object; value equality is not consulted.
		/// </summary>
		private void AddUnique(ObjectLinkedList list, Segment2 segment)
		{
			if (list.Empty)
			{
				list.Add(segment);
				return;
			}
			bool found = false;
			GraphAlgorithms.ICursor cursor = list.GetCursor();
			while (cursor.IsValid)
			{
				if (found)
				{
					break;
				}
				Segment2 current = (Segment2)cursor.Current;
				if (current == segment)
				{
					found = true;
				}
				cursor.Advance();
			}
			if (!found)
			{
				list.Add(segment);
			}
		}

		public virtual object Payload()
		{
			return payload;
		}

		public virtual void SetPayload(object value)
		{
			payload = value;
		}

		public virtual double Coord()
		{
			return coord;
		}

		public virtual double From()
		{
			return from;
		}

		public virtual double To()
		{
			return to;
		}

		public virtual sbyte Kind()
		{
			return kind;
		}

		public virtual long Id()
		{
			return id;
		}

		public override string ToString()
		{
			// Any kind other than OpenKind prints as CLOSE.
			string text = ((kind != 8) ? "CLOSE;" : "OPEN;");
			return text + coord + ";[" + from + ".." + to + "];#" + id;
		}
	}
}
