/*
 * OR grouping node; each child it adds is an AND already holding one blank row. It matches a
 * stored OR only when both have the same number of children and each pair matches in order. It
 * builds an OR from its children's conditions, with duplicates removed by Distinct.
 */
using System.Linq;
using ZalriLio.DalbeBex.Engine.Filter;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering
{
	public class OrFilterNodeViewModel : FilterNodeWithChildrenViewModel
	{
		public OrFilterNodeViewModel(FilterNodeViewModel parent) : base(parent) { }

		public override string NodeType { get { return "OR"; } }

		public override bool IsDefault => Children.Count == 1 && Children[0].IsDefault;

		public override bool Matches(bool caseSensitive, IFilterCondition<FilterableObjectId> filterCondition)
		{
			var orCondition = filterCondition as OR<FilterableObjectId>;
			if (orCondition == null)
				return false;

			if (orCondition.Count != Children.Count)
				return false;

			return orCondition.Zip(Children, (a, b) => b.Matches(caseSensitive, a)).All(r => r);
		}

		public override IFilterCondition<FilterableObjectId> CreateFilterCondition(bool caseSensitive)
		{
			return new OR<FilterableObjectId>(Children.Select(c => c.CreateFilterCondition(caseSensitive)).Distinct());
		}

		protected override void ExecAddChildCommand(object obj)
		{
			var andNode = new AndFilterNodeViewModel(this);
			andNode.Children.Add(new ConditionFilterNodeViewModel(andNode));
			Children.Add(andNode);
		}

		protected override bool CanExecAddChildCommand(object arg)
		{
			return true;
		}
	}
}
