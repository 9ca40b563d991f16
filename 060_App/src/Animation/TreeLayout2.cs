using System.Resources;

namespace Animation
{
	/// <summary>
	/// Tree layout settings: the reduction stage (on by default) lets a graph that is no tree be
	/// laid out by its spanning tree. The name and description come from resources named after
	/// this type.
	/// </summary>
	internal class TreeLayout2 : ReductionLayout
	{
		private static readonly ResourceManager resourceManager = new ResourceManager(typeof(global::Animation.TreeLayout2));

		internal TreeLayout2()
			: base(resourceManager.GetString("MSG_NAME"), resourceManager.GetString("MSG_DESCRIPTION"))
		{
		}
	}
}
