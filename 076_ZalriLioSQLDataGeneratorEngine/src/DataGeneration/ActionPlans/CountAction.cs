/*
 * Describes a plan step that counts the rows of one table reference. Its title names that table
 * and its message also lists the destination tables. The count is stored through the public Result
 * setter.
 */
using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Text;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans
{
	public class CountAction : Action
	{
		internal CountAction(SDGTableReference tableToCount, IList<SDGTable> destinationTables)
		{
			string[] tableNames = new string[destinationTables.Count];

			for (int i = 0; i < destinationTables.Count; i++)
				tableNames[i] = destinationTables[i].FullyQualifiedName;
			// The names are joined with commas and no spaces, e.g. "[dbo].[A],[dbo].[B]". An empty
			// destination list gives an empty string.
			string destinationTableNames = string.Join(",", tableNames);

			m_Title = string.Format(ActionPlanMessages.CountTitle, tableToCount.FullyQualifiedName);
			m_Message = string.Format(ActionPlanMessages.CountMessage, tableToCount.FullyQualifiedName, destinationTableNames);

			TableToCount = tableToCount;
		}

		public SDGTableReference TableToCount { get; }

		public long Result { get; set; }

		public override string TableName => TableToCount.FullyQualifiedName;

		public override ActionType TypeOfAction => ActionType.Count;
	}
}
