using System.Resources;

namespace Animation
{
	/// <summary>
	/// Orthogonal layout settings: the choice has none of its own, the orthogonal layouter
	/// (Layouts.OrthogonalLayouter) runs with its defaults. The name and description come from
	/// resources named after this type.
	/// </summary>
	internal class OrthogonalLayout : BaseLayoutAlgorithm
	{
		private static readonly ResourceManager resourceManager = new ResourceManager(typeof(global::Animation.OrthogonalLayout));

		internal OrthogonalLayout()
			: base(resourceManager.GetString("MSG_NAME"), resourceManager.GetString("MSG_DESCRIPTION"))
		{
		}
	}
}
