/*
 * Picks the drop-down item template by the item's runtime type. The edit-environments marker gets
 * one resource, and environments get another. Any other item gets null. Both templates are looked
 * up by key from the presenter upward through the resource tree.
 */
using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.Views
{
	internal class EnvironmentComboBoxTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// Throws if WPF passes a container that is not a ContentPresenter.
			var contentPresenter = (ContentPresenter)container;
			if (item is EditEnvironmentsHyperLinkViewModel)
			{
				return (DataTemplate)contentPresenter.FindResource("EditEnvironmentsDataTemplate");
			}
			if (item is EnvironmentViewModel)
			{
				return (DataTemplate)contentPresenter.FindResource("EnvironmentDataTemplate");
			}

			return null;
		}
	}
}
