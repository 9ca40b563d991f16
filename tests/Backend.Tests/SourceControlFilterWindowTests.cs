using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Xunit;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Filtering;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.Filters;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Filters;

namespace Backend.Tests
{
    // The filter window's rule grid, shown under Xvfb as the user edits it.
    public class SourceControlFilterWindowTests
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

        // Answers every call of an interface through one function (name, arguments).
        class Fake<T> : RealProxy
        {
            readonly Func<string, object[], object> m_Answer;
            public Fake(Func<string, object[], object> answer) : base(typeof(T)) { m_Answer = answer; }
            public T Object => (T)GetTransparentProxy();
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var args = call.Args.ToArray();
                var result = m_Answer(call.MethodName, args);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }

        class Kind : IFilterType
        {
            public string Name { get; set; }
            public bool IsSchemaType => false;
        }

        class FilterSet : IDifferenceFilterSet
        {
            public readonly Dictionary<IFilterType, OrFilterSet> Rules = new Dictionary<IFilterType, OrFilterSet>();
            public IEnumerable<IFilterType> FilterTypes { get; set; }
            public bool IsIncluded(IFilterType filterType) => true;
            public void SetIncluded(IFilterType filterType, bool included) { }
            public OrFilterSet GetRule(IFilterType filterType) => Rules.TryGetValue(filterType, out var rule) ? rule : null;
            public void SetRule(IFilterType filterType, OrFilterSet rule) => Rules[filterType] = rule;
        }

        [Fact]
        public void Saving_the_filter_window_applies_the_rule_typed_for_the_chosen_object_type_to_the_linked_database()
        {
            var tables = new Kind { Name = "Tables" };
            // No filter type rows: under Mono the chooser's row panels do not lay out (their
            // ColumnCount is unset, which only .NET grows), so the type is chosen as the chooser's
            // OnFilterTypeChosen would choose it.
            var filters = new FilterSet { FilterTypes = new IFilterType[0] };
            var applied = new List<IDifferenceFilterSet>();
            var linked = true;
            var database = new Fake<IBoundDatabase>((name, args) =>
            {
                if (name == "ApplyNewDifferenceFilter") applied.Add((IDifferenceFilterSet)args[0]);
                return name == "get_DifferenceFilterSet" ? filters : null;
            }).Object;
            var getter = new Fake<IBoundDatabaseGetter>((name, args) => { args[0] = linked ? database : null; return linked; }).Object;
            var factory = new Fake<IFilterTypeFactory>((name, args) => false).Object;

            using (var form = new Form { Width = 1200, Height = 800 })
            {
                var control = new ConfigureFilterControl { Dock = DockStyle.Fill };
                form.Controls.Add(control);
                control.Initialize(getter, factory);
                form.Show();
                Descendants(control).OfType<RuleBuilderControl>().Single().DisplayObjectType = tables;
                Application.DoEvents();

                var grid = Descendants(control).OfType<CustomDataGridView>().Single(g => g.Dock == DockStyle.Fill);
                grid[2, 0].Value = PropertyOperatorType.Contains.ToString();
                grid[3, 0].Value = "tmp";
                control.SaveState();

                Assert.Same(filters, Assert.Single(applied));
                var condition = (Filter)Assert.Single(((AndFilterSet)Assert.Single(filters.GetRule(tables).SubFilters)).SubFilters);
                Assert.Equal("tmp", condition.OperatorExpression);
                Assert.False(filters.GetRule(tables).IsInclusionFilter);

                // The typed rule reached the filter set only because saving reads the grid first.
                // Unlinked while the window was open: nothing is applied.
                linked = false;
                Assert.Throws<InvalidOperationException>(() => control.SaveState());
                Assert.Single(applied);
            }
        }

        static IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
    }
}
