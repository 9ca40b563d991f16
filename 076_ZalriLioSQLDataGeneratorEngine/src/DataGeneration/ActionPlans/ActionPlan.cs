/*
 * Keeps an ordered list of actions that outside code can only read and that only this assembly can
 * append to, plus an SDGMessages collection created along with each plan.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans
{
	public class ActionPlan : ReadOnlyCollection<Action>
	{
		public SDGMessages SDGMessages { get; } = new SDGMessages();

		public ActionPlan() : base(new List<Action>())
		{
		}

		/// <summary>
		/// Appends to the end of the wrapped list, so actions stay in the order they were added.
		/// </summary>
		internal void AddAction(Action action)
		{
			Items.Add(action);
		}
	}
}
