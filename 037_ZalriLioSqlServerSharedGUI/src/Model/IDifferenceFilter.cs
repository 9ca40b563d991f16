/*
 * Decides for each difference row whether a filter excludes it.
 */
using ZalriLio.Compare.CommonUI.Shared.Model;

namespace ZalriLio.SqlServer.SharedGUI.Model
{
	public interface IDifferenceFilter
	{
		bool IsExcluded(IDifferenceRow differenceRow);
	}
}
