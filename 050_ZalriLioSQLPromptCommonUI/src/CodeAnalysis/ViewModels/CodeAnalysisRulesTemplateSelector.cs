/*
 * Chooses the header template for each group of a grouped rules list. A group whose name equals
 * RuleCodeAnalysisViewModel.RulesHeader gets CodeAnalysisRulesHeaderTemplate. Every other group
 * gets IssueCategoryHeaderTemplate, and so does a null item or a group with a null name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ZalriLio.SqlPrompt.Analysis.Engine.Settings;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels
{
    public class CodeAnalysisRulesTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CodeAnalysisRulesHeaderTemplate { get; set; }
        public DataTemplate IssueCategoryHeaderTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var collectionViewGroup = (CollectionViewGroup) item;
            if (collectionViewGroup?.Name != null && collectionViewGroup.Name.Equals(RuleCodeAnalysisViewModel.RulesHeader))
            {
                return CodeAnalysisRulesHeaderTemplate;
            }
            return IssueCategoryHeaderTemplate;
        }
    }
}
