using System.Resources;

namespace Animation
{
	/// <summary>
	/// Hierarchical layout settings; the name and description come from resources named after this type.
	/// </summary>
	internal class HierarchicalLayout : BaseLayoutAlgorithm
	{
		private static readonly ResourceManager resourceManager = new ResourceManager(typeof(global::Animation.HierarchicalLayout));

		internal HierarchicalLayout()
			: base(resourceManager.GetString("MSG_NAME"), resourceManager.GetString("MSG_DESCRIPTION"))
		{
		}
	}
}
