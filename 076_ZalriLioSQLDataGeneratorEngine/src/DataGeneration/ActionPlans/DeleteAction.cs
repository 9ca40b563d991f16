/*
 * Describes a plan step that empties one table, either by truncation or by deletion. It keeps the
 * mode, the reseed flag and the seed value along with the text that is shown for it.
 */
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Text;
using System.Data.SqlTypes;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans
{
	public class DeleteAction : Action
	{
		internal DeleteAction(SDGTableReference tableToClear, bool truncate, bool reseed, SqlDecimal seed)
		{
			// The truncate flag chooses between the two sets of wording. The reseed note is only
			// added in the delete branch. With truncate set, Reseed and Seed are still stored but
			// the message doesn't mention them.
			if (truncate)
			{
				m_Title = string.Format(ActionPlanMessages.TruncateTitle, tableToClear.FullyQualifiedName);
				m_Message = string.Format(ActionPlanMessages.TruncateMessage, tableToClear.FullyQualifiedName);
			}
			else
			{
				m_Title = string.Format(ActionPlanMessages.DeleteTitle, tableToClear.FullyQualifiedName);
				m_Message = string.Format(ActionPlanMessages.DeleteMessage, tableToClear.FullyQualifiedName);
				if (reseed)
					m_Message = m_Message + " " + string.Format(ActionPlanMessages.DeleteMessageReseedIdentity, tableToClear.FullyQualifiedName);
			}

			TableToClear = tableToClear;
			Truncate = truncate;
			Reseed = reseed;
			Seed = seed;
		}

		public SDGTableReference TableToClear { get; }

		public bool Truncate { get; }

		public bool Reseed { get; }

		public SqlDecimal Seed { get; }

		public override string TableName => TableToClear.FullyQualifiedName;

		public override ActionType TypeOfAction => ActionType.Delete;
	}
}
