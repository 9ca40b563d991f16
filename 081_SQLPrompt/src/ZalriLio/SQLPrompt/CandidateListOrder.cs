/*
 * Ways a candidate list can be ordered.
 */
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt
{
	public enum CandidateListOrder
	{
		ObjectType,
		Alphabetical,
		DefinationOrder
	}
}
