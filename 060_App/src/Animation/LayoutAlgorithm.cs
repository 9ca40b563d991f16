/*
 * Base for layout algorithms. It carries a name and a description fixed at construction and
 * returns the name as its string form. It reports no subset edge routing unless a subclass
 * overrides that.
 */
namespace Animation
{
	internal abstract class LayoutAlgorithm : IAlgorithmInfo
	{
		protected const string NameKey = "MSG_NAME";

		protected const string DescriptionKey = "MSG_DESCRIPTION";

		private readonly string name;

		private readonly string description;

		public string Name => name;

		public string Description => description;

		public virtual bool SupportsSubsetEdgeRouting => false;

		protected LayoutAlgorithm(string name, string description)
		{
			this.name = name;
			this.description = description;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
