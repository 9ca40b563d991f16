/*
 * Represents an AND group in a filter tree. Its child nodes become the operands of an AND
 * condition, and new children start as plain condition nodes. It can also check whether an
 * existing condition has the same shape as the tree.
 */
using System.Linq;
using ZalriLio.DalbeBex.Engine.Filter;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering
{
    public class AndFilterNodeViewModel : FilterNodeWithChildrenViewModel
    {
        public AndFilterNodeViewModel(FilterNodeViewModel parent) : base(parent)
        {
        }

        public override string NodeType { get { return "AND"; } }

        public override bool IsDefault
        {
            get
            {
                // Counts as default only when it holds exactly one child and that child is itself
                // default.
                return Children.Count == 1 && Children[0].IsDefault;
            }
        }

        public override bool Matches(bool caseSensitive, IFilterCondition<FilterableObjectId> filterCondition)
        {
            var and = filterCondition as AND<FilterableObjectId>;
            if (and == null) { return false; }

            // Operands are paired with children by position, so both counts must agree before each
            // pair is checked.
            if (and.Count != Children.Count) { return false; }

            return 
                and.Zip(Children, (a, b) => b.Matches(caseSensitive, a))
                    .All(r => r);
        }

        public override IFilterCondition<FilterableObjectId> CreateFilterCondition(bool caseSensitive)
        {
            return new AND<FilterableObjectId>(Children.Select(c => c.CreateFilterCondition(caseSensitive)).Distinct());
        }

        protected override void ExecAddChildCommand(object obj)
        {
            Children.Add(new ConditionFilterNodeViewModel(this));
        }

        protected override bool CanExecAddChildCommand(object arg)
        {
            return true;
        }
    }
}
