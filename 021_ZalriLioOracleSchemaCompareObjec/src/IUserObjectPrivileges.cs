using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// A collection of the privileges that apply to objects owned by this user. It is the parent of all privileges granted to users
    /// (<see cref="MyPrivileges"/>) or other users (<see cref="OthersPrivileges"/>) on objects owned by this user.
    /// </summary>
    public interface IUserObjectPrivileges : ISchemaObject, IDatabaseObject
    {
        /// <summary>
        /// All privileges for this user. This contains the <see cref="MyPrivileges"/> and the <see cref="OthersPrivileges"/> collections.
        /// </summary>
        [Comparison(ComparisonType.Class)]
        ICollection<IObjectPrivilege> InnerPrivileges { get; }

        /// <summary>
        /// The privileges that this user has base on this schema.
        /// </summary>
        [Comparison(ComparisonType.Class)]
        ICollection<IObjectPrivilege> MyPrivileges { get; }

        /// <summary>
        /// The privileges that other users have on this schema.
        /// </summary>
        [Comparison(ComparisonType.Class)]
        ICollection<IObjectPrivilege> OthersPrivileges { get; }

        /// <summary>
        /// Adds a privilege to its parent, either the <see cref="MyPrivileges"/> collection or the <see cref="OthersPrivileges"/> collection.
        /// </summary>
        /// <param name="p">The privilege that should be added.</param>
        void TryAddPrivilege(IObjectPrivilege p);
    }
}
