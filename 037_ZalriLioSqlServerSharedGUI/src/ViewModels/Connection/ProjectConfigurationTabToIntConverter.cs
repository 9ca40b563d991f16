/*
 * Maps between ProjectConfigurationTab values and zero-based tab indexes, from DataSource at 0
 * through Options at 4. For those five values the two methods are exact inverses. Anything else
 * falls back to DataSource or 0.
 */
namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
    internal class ProjectConfigurationTabToIntConverter
    {
        public int GetSelectedTabFromEnum(ProjectConfigurationTab tab)
        {
            switch (tab)
            {
                case ProjectConfigurationTab.DataSource:
                    return 0;
                case ProjectConfigurationTab.TablesAndViews:
                    return 1;
                case ProjectConfigurationTab.TableMapping:
                    return 2;
                case ProjectConfigurationTab.OwnerMapping:
                    return 3;
                case ProjectConfigurationTab.Options:
                    return 4;
                // An undefined enum value, e.g. (ProjectConfigurationTab)99, maps to index 0, the
                // DataSource tab.
                default:
                    return 0;
            }
        }

        public ProjectConfigurationTab GetTabEnumFromTabNumber(int tabNumber)
        {
            switch (tabNumber)
            {
                case 0:
                    return ProjectConfigurationTab.DataSource;
                case 1:
                    return ProjectConfigurationTab.TablesAndViews;
                case 2:
                    return ProjectConfigurationTab.TableMapping;
                case 3:
                    return ProjectConfigurationTab.OwnerMapping;
                case 4:
                    return ProjectConfigurationTab.Options;
                default:
                    // Out-of-range indexes such as -1 or 5 map to DataSource, so the round trip 5
                    // → DataSource → 0 does not return the input.
                    return ProjectConfigurationTab.DataSource;
            }
        }
    }
}
