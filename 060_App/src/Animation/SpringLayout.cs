using System.Resources;

namespace Animation
{
	/// <summary>
	/// Spring layout settings: the choice has none of its own, the spring embedder
	/// (App.Layout.OrganicLayouter) runs with its defaults. The name and description come from
	/// resources named after this type.
	/// </summary>
	internal class SpringLayout : BaseLayoutAlgorithm
	{
		private static readonly ResourceManager resourceManager = new ResourceManager(typeof(global::Animation.SpringLayout));

		internal SpringLayout()
			: base(resourceManager.GetString("MSG_NAME"), resourceManager.GetString("MSG_DESCRIPTION"))
		{
		}
	}
}
