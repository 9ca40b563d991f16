/*
 * One synchronization action for display: an image, an action type, a description and its
 * top-level difference row.
 */
using System.Drawing;

using ZalriLio.Compare.CommonUI.Shared.Model;

namespace ZalriLio.SqlServer.SharedGUI.Model.Syncronization
{
	public interface ISyncAction
	{
		Image ActionImage { get; }

		string ActionType { get; }

		string Description { get; }

		IDifferenceRow TopLevelDifference { get; }
	}
}
