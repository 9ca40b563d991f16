using System.Windows.Forms;
using Xunit;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Filtering;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Filters;

namespace Backend.Tests
{
    // The filter window's rule grid, shown under Xvfb as the user edits it.
    public class SourceControl17Tests
    {
        static void OnShownGrid(System.Action<CustomDataGridView> user)
        {
            using (var form = new Form())
            {
                var grid = new CustomDataGridView { Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                form.Show();
                // A new rule: one blank condition row and the add links.
                grid.ClearGrid();
                Application.DoEvents();
                user(grid);
            }
        }

        [Fact]
        public void A_condition_the_user_fills_in_is_saved_as_an_exclusion_rule_and_reads_back_the_same_when_reopened()
        {
            OnShownGrid(grid =>
            {
                grid[2, 0].Value = PropertyOperatorType.Contains.ToString();
                grid[3, 0].Value = "tmp";

                var rule = grid.GetRuleBuilderContents(false);
                grid.RepopulateGrid(rule, false);
                var reopened = grid.GetRuleBuilderContents(false);

                foreach (var saved in new[] { rule, reopened })
                {
                    Assert.False(saved.IsInclusionFilter);
                    var condition = (Filter)Assert.Single(((AndFilterSet)Assert.Single(saved.SubFilters)).SubFilters);
                    Assert.Same(ObjectPropertyType.ObjectName, condition.ObjectProperty);
                    Assert.Same(PropertyOperatorType.Contains, condition.OperatorType);
                    Assert.Equal("tmp", condition.OperatorExpression);
                }
            });
        }

        [Fact]
        public void A_condition_left_without_a_value_gives_no_rule_to_save()
        {
            OnShownGrid(grid =>
            {
                grid[3, 0].Value = "";
                Assert.Null(grid.GetRuleBuilderContents(true));
            });
        }
    }
}
