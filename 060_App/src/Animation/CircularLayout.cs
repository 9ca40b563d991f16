using System.Resources;

namespace Animation
{
	/// <summary>
	/// Circular layout settings: the choice has none of its own, the ring layouter
	/// (GraphLayout.CircularLayout) runs with its defaults. The name and description come from
	/// resources named after this type.
	/// </summary>
	internal class CircularLayout : BaseLayoutAlgorithm
	{
		private static readonly ResourceManager resourceManager = new ResourceManager(typeof(global::Animation.CircularLayout));

		internal CircularLayout()
			: base(resourceManager.GetString("MSG_NAME"), resourceManager.GetString("MSG_DESCRIPTION"))
		{
		}
	}
}
