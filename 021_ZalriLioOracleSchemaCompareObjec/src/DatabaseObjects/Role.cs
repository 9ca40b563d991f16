/*
 * Models a database role built from a name and database only, with no schema; its fully qualified
 * name is that name passed through StringUtils.QualifyName, as for User.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class Role : DatabaseObject, IUser
    {
        internal Role(string name, ILiveDatabase database) : base(name, database) { }

        public override string FullyQualifiedName
        {
            get { return Utils.StringUtils.QualifyName(Name); }
        }
    }
}
