/*
 * Exposes a table's foreign key settings read-only while the engine still edits them: add and
 * remove work on the wrapped list, which is the same list SerializationList returns, so both views
 * show the same items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    public class ForeignKeyProperties : ReadOnlyCollection<ForeignKeyProperty>
    {
        #region Constructor

        internal ForeignKeyProperties()
            : this(new List<ForeignKeyProperty>())
        {
        }

        internal ForeignKeyProperties(List<ForeignKeyProperty> innerList)
            : base(innerList)
        {
            SerializationList = innerList;
        }

        internal List<ForeignKeyProperty> SerializationList { get; private set; }

        #endregion

        #region Internal Methods

        internal void AddForeignKeyProperty(ForeignKeyProperty sdgField)
        {
            Items.Add(sdgField);
        }

        internal void RemoveForeignKeyProperty(int index)
        {
            // An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
            Items.RemoveAt(index);
        }
        #endregion
    }
}
