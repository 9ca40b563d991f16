using System.Linq;
using ZalriLio.DalbeBex.Engine.Filter;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering
{
	// Written from the callers: the rest of the partial class is in no file.
	public partial class ObjectTypeFilterViewModel
	{
		/// <summary>
		/// Dirty when the mode or the tree differs from what the filter opened with. A filter that
		/// opened with no condition (or True) is unchanged while its tree is still the default one.
		/// </summary>
		private void CalculateIsDirty()
		{
			// The constructor sets FilterMode before it keeps the original filter.
			if (m_OriginalFilter == null)
				return;

			FilterNodeViewModel rootNode = Children.FirstOrDefault();
			bool treeUnchanged = m_OriginalFilter.Filter == null || m_OriginalFilter.Filter is True<FilterableObjectId>
				? rootNode == null || rootNode.IsDefault
				: rootNode != null && rootNode.Matches(m_IsCaseSensitive, m_OriginalFilter.Filter);
			IsDirty = FilterMode != m_OriginalFilterMode || !treeUnchanged;
		}
	}
}
