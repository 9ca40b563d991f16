/*
 * Layout algorithm base that adds a reduction-stage switch, on by default, to the name and
 * description it passes up.
 */
namespace Animation
{
	internal class ReductionLayout : LayoutAlgorithm
	{
		private bool useReductionStage = true;

		public bool UseReductionStage
		{
			get
			{
				return useReductionStage;
			}
			set
			{
				useReductionStage = value;
			}
		}

		protected ReductionLayout(string name, string description)
			: base(name, description)
		{
		}
	}
}
