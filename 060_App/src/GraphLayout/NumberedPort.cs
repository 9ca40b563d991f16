namespace GraphLayout
{
	/// <summary>
	/// Plain, closed link whose weight is its number, which can be changed later.
	/// </summary>
	internal class NumberedPort : Link
	{
		internal int number;

		public NumberedPort(Vertex from, Vertex to, int number) : base(from, to)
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
