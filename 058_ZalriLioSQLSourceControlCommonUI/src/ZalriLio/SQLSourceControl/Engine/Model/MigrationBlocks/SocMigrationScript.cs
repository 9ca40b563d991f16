using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks
{
    /// <summary>
    /// A migration script: its name, its SQL and the objects whose changes it replaces. It is never
    /// changed in place; With gives an edited copy.
    /// </summary>
    public sealed class SocMigrationScript
    {
        private SocMigrationScript(string name, string content, IEnumerable<DatabaseObjectId> objectIds, IEnumerable<string> dependencies = null)
        {
            Name = name;
            Content = content;
            ObjectIds = objectIds;
            Dependencies = dependencies ?? Enumerable.Empty<string>();
        }

        public string Name { get; }

        public string Content { get; }

        public IEnumerable<DatabaseObjectId> ObjectIds { get; }

        /// <summary>The objects the script's SQL names, as "schema.name".</summary>
        public IEnumerable<string> Dependencies { get; }

        public static SocMigrationScript CreateNew(string name, string content, IEnumerable<DatabaseObjectId> objectIds) =>
            new SocMigrationScript(name, content, objectIds.ToArray());

        /// <summary>
        /// The same script (same objects) with the name and SQL the user typed.
        /// </summary>
        public SocMigrationScript With(string name, string content) => new SocMigrationScript(name, content, ObjectIds, Dependencies);

        public SocMigrationScript With(IEnumerable<string> dependencies) => new SocMigrationScript(Name, Content, ObjectIds, dependencies);

        public bool HasSameNameAndContent(SocMigrationScript other) =>
            string.Equals(Name, other.Name, StringComparison.Ordinal) && string.Equals(Content, other.Content, StringComparison.Ordinal);
    }
}
