/*
 * Picks the group-header template for a grouped collection view. A group whose name equals
 * RuleCodeAnalysisViewModel.RulesHeader gets the rules header template, and every other group gets
 * the issue-category template, including a group with a null item or name.
 */
using System.Windows;
using System.Windows.Controls;
using ZalriLio.SqlPrompt.Analysis.Engine.Settings;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels
{
    public class CodeAnalysisRulesTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CodeAnalysisRulesHeaderTemplate { get; set; }
        public DataTemplate IssueCategoryHeaderTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var headerName = ((System.Windows.Data.CollectionViewGroup)item)?.Name;

            return headerName != null && headerName.Equals(RuleCodeAnalysisViewModel.RulesHeader)
                ? CodeAnalysisRulesHeaderTemplate
                : IssueCategoryHeaderTemplate;
        }
    }
}
