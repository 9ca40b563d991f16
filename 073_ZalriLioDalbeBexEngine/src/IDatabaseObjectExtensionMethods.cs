/*
 * Extends database objects with scripting and name-aware matching: the ITSqlObject overload
 * normalises its inputs and hands off to the ScriptableDatabaseObject overload, which adds the
 * database's supported features before scripting.
 */
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.TSql;

namespace ZalriLio.DalbeBex.Engine
{
    public static class IDatabaseObjectExtensionMethods
    {
        public static Regions ScriptObject(this ITSqlObject objectToScript, Options options)
        {
            var sqlSetOptions = SqlSetOptions.CreateDefault();
            // A null object scripts to an empty Regions rather than failing.
            if (objectToScript == null)
            {
                return new Regions();
            }
            var complicatedObject = objectToScript as ScriptableDatabaseObject;
            // Object existence checks are stripped from the caller's options before scripting.
            var trimmedOptions = options.Except(Options.ObjectExistenceChecks);
            return ScriptObject(complicatedObject, sqlSetOptions, trimmedOptions);
        }

        public static Regions ScriptObject(this ScriptableDatabaseObject objectToScript, SqlSetOptions sqlSetOptions,
                                         Options options)
        {
            var manualFeatures = objectToScript.Database.GetSupportedFeatures();
            return objectToScript.ScriptObject(sqlSetOptions, options, manualFeatures);
        }

        internal static T GetMatchForSystemNameableObject<T>(this IKeyedCollection<T> targetCollection, T searchIndex, Options options)
            where T : class, ISystemNameable
        {
            // Names are ignored either for all constraints or, for a system-named search object,
            // when system-generated names are ignored; in both cases the first target that Equals
            // it under the options wins.
            bool searchGlobally = options.AreAllEnabled(Options.IgnoreConstraintNames) ||
                                  (searchIndex.SystemNamed &&
                                   options.AreAllEnabled(Options.IgnoreSystemNamedConstraintNames));
            if (searchGlobally)
            {
                return targetCollection.FirstOrDefault(targetIndex => targetIndex.Equals(searchIndex, options));
            }

            var matchForObject = targetCollection[searchIndex.Name];
            if (matchForObject != null) return matchForObject;

            // When the name lookup fails, a differently named system-named target can still match,
            // e.g. a user-named search object against a system-named target with an equal
            // definition.
            return options.AreAllEnabled(Options.IgnoreSystemNamedConstraintNames)
                       ? targetCollection.FirstOrDefault(
                             targetIndex => (targetIndex.SystemNamed && targetIndex.Equals(searchIndex, options)))
                       : null;
        }
    }
}
