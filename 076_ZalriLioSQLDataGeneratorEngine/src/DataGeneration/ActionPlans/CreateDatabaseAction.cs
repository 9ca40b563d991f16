/*
 * A plan step that has no table: its table name is empty and its type is CreateDatabase.
 */
namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans
{
	internal class CreateDatabaseAction : Action
	{
		public override string TableName => string.Empty;

		public virtual string ActionSummary => "Create Database";

		public override ActionType TypeOfAction => ActionType.CreateDatabase;
	}
}
