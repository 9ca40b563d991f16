/*
 * Contract for connection coloring: it exposes the settings, is switched on by Activate and off by
 * Deactivate, refreshes colors and categories, maps a server and database pair to a color string
 * and environment name, and sets or reads the active tab's category by name.
 */
using ZalriLio.SqlPrompt.Options.ConnectionColoring;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring {
    public interface IConnectionColoringConnect {
        ColoringSettings Settings { get; }
        void Activate();
        void Deactivate();
        void RefreshColors();
        void RefreshCategories();
        string GetColor(string server, string database);
        string GetEnvironmentName(string server, string database);
        void SetActiveTabCategory(string categoryName);
        string GetActiveTabCategoryName();
    }
}
