using System.Collections.Generic;
using System.Linq;

namespace Format.Engine.Styles
{
    /// <summary>
    /// The styles menu's three groups. Each style stands in exactly one group.
    /// </summary>
    public sealed class StyleGrouping
    {
        public ICollection<FormattingStyle> PrivateStyles { get; set; }

        public ICollection<FormattingStyle> SharedStyles { get; set; }

        public ICollection<FormattingStyle> EmbeddedStyles { get; set; }
    }

    /// <summary>
    /// Built-in styles are the embedded group whatever their status; of the rest, Private ones
    /// are the user's own and any other status is shared. Order within a group is kept.
    /// </summary>
    public sealed class StylesGrouper
    {
        public StyleGrouping Group(IEnumerable<FormattingStyle> styles)
        {
            var list = styles.ToList();
            var userStyles = list.Where(s => s.Source != StyleSource.BuiltIn).ToList();
            return new StyleGrouping
            {
                PrivateStyles = userStyles.Where(s => s.Status == StyleStatus.Private).ToList(),
                SharedStyles = userStyles.Where(s => s.Status != StyleStatus.Private).ToList(),
                EmbeddedStyles = list.Where(s => s.Source == StyleSource.BuiltIn).ToList()
            };
        }
    }
}
