/*
 * A PlanarLink between two vertices whose weight is a settable integer; it reports itself as plain
 * and not open.
 */
namespace GraphLayout
{
	internal class NumberedPort : PlanarLink
	{
		internal int number;

		public NumberedPort(PlanarVertex from, PlanarVertex to, int number) : base(from, to)
		{
			this.number = number;
		}

		internal override int Weight()
		{
			return this.number;
		}

		internal virtual void SetNumber(int value)
		{
			this.number = value;
		}

		internal override bool IsPlain()
		{
			return true;
		}

		internal override bool IsOpen()
		{
			return false;
		}
	}
}
