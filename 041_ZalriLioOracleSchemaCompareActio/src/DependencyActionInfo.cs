using ZalriLio.Oracle.SchemaCompare.Actions.Actions;

namespace ZalriLio.Oracle.SchemaCompare.Actions
{
	/// <summary>
	/// What a dependent action waits on: the type of the other object's action, and whether the
	/// dependent action goes before or after it (DependencyOrderCalculator moves it there).
	/// </summary>
	internal sealed class DependencyActionInfo
	{
		public DependencyActionInfo(Position position, ActionType actionType)
		{
			DependencyActionPosition = position;
			DependencyActionType = actionType;
		}

		public Position DependencyActionPosition { get; }

		public ActionType DependencyActionType { get; }
	}
}
