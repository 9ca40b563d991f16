/*
 * Names of the five standard top-level menus, each constant equal to its own name.
 */
namespace Reflector
{
	public static class StandardMenus
	{
		public const string File  = "File";
		public const string Edit  = "Edit";
		public const string View  = "View";
		public const string Tools = "Tools";
		public const string Help  = "Help";
	}
}
