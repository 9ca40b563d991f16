/*
 * Color tints an image can take. Original is the zero value.
 */
namespace ZalriLio.SqlServer.SharedGUI.Images.Helpers
{
	public enum Hue
	{
		Original,
		Blue,
		Green,
		Red,
		Black,
		Orange,
		White,
		Gray,
		Blue1,
		Blue5
	}
}
