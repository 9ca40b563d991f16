namespace ZalriLio.Oracle.BatchSplitting
{
	/// <summary>
	/// A named state of a context; None is where every context starts and ends. States compare by
	/// reference, so two contexts' states of the same name stay distinct.
	/// </summary>
	class State
	{
		public static readonly State None = new State("None");

		public string Name { get; }

		public State(string name)
		{
			Name = name;
		}

		public override string ToString() => Name;
	}
}
