/*
 * Menu entry for one indexed slot in a list of tab coloring environments. The list holds up to 29
 * configured server categories followed by the default category. A slot shows its category's name,
 * is checked when that category is active for the tab, and sets it on click. Each property
 * rebuilds the list through GetStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring;
using ZalriLio.SqlPrompt.Options.ConnectionColoring;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;

public sealed class SetTabColoringEnvironmentMenuCommand : IMenuCommand
{
    public const int MaximumNumberOfEnvironments = 30;
    public const int FirstEnvironmentId = 101;

    private readonly IConnectionColoringConnect _connectionColoring;
    private readonly int _environmentIndex;

    public SetTabColoringEnvironmentMenuCommand(IConnectionColoringConnect connectionColoring, int environmentIndex)
    {
        _connectionColoring = connectionColoring;
        _environmentIndex = environmentIndex;
    }

    public string? Text => GetStatus().Text;
    public bool Visible => GetStatus().Visible;
    public bool Enabled => GetStatus().Enabled;
    public bool Checked => GetStatus().Checked;

    public void Execute()
    {
        // There is no range check here: an index at or past the count makes the List indexer throw
        // ArgumentOutOfRangeException, and GetStatus reports such slots as hidden.
        var category = GetCategories()[_environmentIndex];
        _connectionColoring.SetActiveTabCategory(category.Name);
    }

    /// <summary>
    /// With 3 configured categories the list is c0, c1, c2, Default, so index 3 is Default and
    /// index 4 or above is hidden with null text.
    /// </summary>
    private List<IServerCategory> GetCategories() =>
        _connectionColoring.Settings.Categories.All
            .Take(MaximumNumberOfEnvironments - 1)
            .Concat(new[] { ServerCategory.Default })
            .ToList();

    private (string? Text, bool Visible, bool Enabled, bool Checked) GetStatus()
    {
        var categories = GetCategories();
        if (_environmentIndex < categories.Count)
        {
            var categoryName = categories[_environmentIndex].Name;
            // Plain string equality, so the comparison is ordinal and case-sensitive.
            var isChecked = _connectionColoring.GetActiveTabCategoryName() == categoryName;
            return (categoryName, true, true, isChecked);
        }

        return (null, false, false, false);
    }
}
