using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.SqlPrompt.Options.ConnectionColoring
{
    /// <summary>
    /// The environments tab coloring offers, in the order the user set; names are unique ignoring
    /// case.
    /// </summary>
    public interface IServerCategories : IEnumerable<IServerCategory>
    {
        IEnumerable<IServerCategory> All { get; }

        IEnumerable<string> AllCategoryNames { get; }

        bool UseFlatColors { get; set; }

        bool ColorStatusStrip { get; set; }

        bool TryGetCategory(string name, out IServerCategory category);

        void AddCategory(IServerCategory category);

        void Clear();
    }

    /// <summary>
    /// A new instance holds the default environments; Clear empties it for a list of the user's
    /// own.
    /// </summary>
    public sealed class ServerCategories : IServerCategories
    {
        private readonly List<IServerCategory> _categories = new List<IServerCategory>
        {
            new ServerCategory("Dev", "#00A000"),
            new ServerCategory("Prod", "#E00000")
        };

        public IEnumerable<IServerCategory> All => _categories.ToList();

        public IEnumerable<string> AllCategoryNames => _categories.Select(x => x.Name).ToList();

        public bool UseFlatColors { get; set; }

        public bool ColorStatusStrip { get; set; }

        public bool TryGetCategory(string name, out IServerCategory category)
        {
            category = _categories.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            return category != null;
        }

        public void AddCategory(IServerCategory category) => _categories.Add(category);

        public void Clear() => _categories.Clear();

        public IEnumerator<IServerCategory> GetEnumerator() => All.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
