
/*
 * Records a nested table belonging to a parent table. It stores no database of its own and answers
 * IDatabaseObject.Database from that parent, so reading it needs a non-null parent.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    public class NestedTable : INestedTable
    {
        public NestedTable(ITable parent)
        {
            this.Parent = parent;
        }

        public ITable Parent { get; private set; }

        ISchemaCompareDatabase IDatabaseObject.Database
        {
            get { return this.Parent.Database; }
        }

        public string Name { get; internal set; }

        public string FullyQualifiedName { get; internal set; }

        public string NestedItem { get; internal set; }

        public string StorageTable { get; internal set; }
    }
}
