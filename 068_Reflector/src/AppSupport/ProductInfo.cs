/*
 * Builds the product name from a string-table prefix and the full assembly title.
 */
namespace AppSupport
{
	using App.Resources;

	internal class ProductInfo
	{
		public static string GetProductName()
		{
		    return StringTable2.ReadTextAt238056Len36() + AssemblyInfo.GetFullTitle();
		}
	}
}
