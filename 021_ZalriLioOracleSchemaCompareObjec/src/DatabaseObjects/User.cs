/*
 * Models a database user built from a name and database only; its fully qualified name is that
 * name passed through StringUtils.QualifyName, as for Role.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class User : DatabaseObject, IUser
    {
        internal User(string name, ILiveDatabase database) : base(name, database) { }

        public override string FullyQualifiedName
        {
            get { return StringUtils.QualifyName(Name); }
        }
    }
}
