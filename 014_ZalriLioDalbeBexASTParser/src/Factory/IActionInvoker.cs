/*
 * Declares one hook that receives an Action delegate; when and how it runs is left to the
 * implementer.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Factory
{
	#region IActionInvoker
	internal interface IActionInvoker
	{
		#region prototypes
		#region ExecuteAction
		void ExecuteAction(Action action);
		#endregion
		#endregion
	}
	#endregion
}
