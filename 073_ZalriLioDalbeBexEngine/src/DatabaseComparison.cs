using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Compares two registered databases object by object. Tables and views are paired through the
    /// table mappings (which follow the owner mappings); every other object is paired with the
    /// object of the same kind and full name in the other database, its owner mapped when the
    /// owner mappings pair that owner with another.
    /// </summary>
    internal static class DatabaseComparison
    {
        internal static Differences CompareDatabases(Database database1, Database database2, Options options,
            DalbeBexOwnerMappings ownerMappings, DalbeBexTableMappings tableMappings)
        {
            var differences = new Differences(database1.CaseSensitive || database2.CaseSensitive, ownerMappings, tableMappings, false)
            {
                Database1 = database1,
                Database2 = database2
            };

            foreach (var mapping in tableMappings)
            {
                if (mapping.Obj1 != null && mapping.Obj2 != null && !mapping.Include)
                {
                    differences.Add(new Difference(mapping.Obj1, null, DifferenceType.OnlyIn1) { Context = new ComparisonContext(options) });
                    differences.Add(new Difference(null, mapping.Obj2, DifferenceType.OnlyIn2) { Context = new ComparisonContext(options) });
                    continue;
                }
                differences.Add(Compare(mapping.Obj1, mapping.Obj2, new ComparisonContext(options, mapping as DalbeBexTableMapping)));
            }

            var plainContext = new ComparisonContext(options);
            foreach (var type in ObjectCollections.AvailableObjectCollectionTypes)
            {
                if (type == ObjectType.Table || type == ObjectType.View)
                    continue;
                var objects1 = ObjectsOf(database1, type);
                var objects2 = ObjectsOf(database2, type);
                var paired2 = new HashSet<IDatabaseObject>();
                foreach (var object1 in objects1)
                {
                    var key = MappedName(object1, ownerMappings);
                    var object2 = objects2.FirstOrDefault(o => !paired2.Contains(o) && Utils.IdenticalStrings(o.FullyQualifiedName, key, options));
                    if (object2 != null)
                        paired2.Add(object2);
                    differences.Add(Compare(object1, object2, plainContext));
                }
                foreach (var object2 in objects2.Where(o => !paired2.Contains(o)))
                    differences.Add(Compare(null, object2, plainContext));
            }
            return differences;
        }

        private static List<IDatabaseObject> ObjectsOf(Database database, ObjectType type)
        {
            var collection = database.GetObjectCollectionOrDefault(type);
            return collection == null ? new List<IDatabaseObject>() : collection.AsReadOnly().ToList();
        }

        // The name the object would have in database two: the same, or under the owner its owner
        // is mapped to.
        private static string MappedName(IDatabaseObject obj, DalbeBexOwnerMappings ownerMappings)
        {
            if (ownerMappings == null || obj.Owner == null || !(obj is SchemaObject))
                return obj.FullyQualifiedName;
            var mapping = ownerMappings.FromOne(Utils.EncloseInSquareBrackets(obj.Owner));
            return mapping != null && mapping.Include && mapping.Obj2 != null
                ? Utils.BuildFullyQualifiedName(mapping.Obj2.Name, obj.Name)
                : obj.FullyQualifiedName;
        }

        private static Difference Compare(IDatabaseObject object1, IDatabaseObject object2, ComparisonContext context)
        {
            if (object2 == null)
                return new Difference(object1, null, DifferenceType.OnlyIn1) { Context = context };
            if (object1 == null)
                return new Difference(null, object2, DifferenceType.OnlyIn2) { Context = context };
            return new Difference(object1, object2, object1.Equals(object2, context) ? DifferenceType.Equal : DifferenceType.Different) { Context = context };
        }
    }
}
