/*
 * Holds a comparison key's name and whether it is custom. Only a custom key lets single column
 * clicks toggle key membership.
 */
namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings
{
    public class ComparisonKey
    {
        public ComparisonKey(string name, bool isCustomKey)
        {
            Name = name;
            IsCustomKey = isCustomKey;
        }

        public string Name { get; }
        public bool IsCustomKey { get; }
    }
}
