/*
 * Produces the script batches for one SMO object by calling non-public SMO members through
 * reflection: it fetches the object's alter preferences, adjusts two settings, then scripts a
 * table with ScriptCreate and any other object with ScriptAlterInternal.
 */
using System.Collections.Specialized;
using Microsoft.SqlServer.Management.Smo;
using ZalriLio.SharedSSMS.Util;

namespace ZalriLio.SharedSSMS.VersionSpecific.Smo
{
    internal class SmoScripter2012AndLater : ISmoScripter
    {
        public StringCollection Script(SqlSmoObject toScript)
        {
            // The same preference object goes to both scripting paths below, so the two settings
            // changed here apply to tables and other objects alike.
            var alterScriptingPrefs = ReflectionUtils.CallMethod<object, object>(toScript, "GetScriptingPreferencesForAlter");
            ReflectionUtils.SetPropertyValue(alterScriptingPrefs, "ForDirectExecution", false);

            object oldScriptingOptions;
            ReflectionUtils.TryGetPropertyValue(alterScriptingPrefs, "OldOptions", out oldScriptingOptions);
            ReflectionUtils.SetPropertyValue(oldScriptingOptions, "EnforceScriptingPreferences", true);

            var sc = new StringCollection();

            // Tables skip the Touch call and are scripted through ScriptCreate with the alter
            // preferences, so their result is a CREATE script rather than an ALTER one.
            var alter = toScript as Table;
            if (alter != null)
                return ScriptTableAsCreate(alter, alterScriptingPrefs);

            // Touch before scripting to avoid "Applying your changes ....." dialog.
            ReflectionUtils.CallMethod<object, object>(toScript, "Touch");
            ReflectionUtils.CallMethodWithUnknownTypes<object, object>(toScript, "ScriptAlterInternal",
                                                                       sc, alterScriptingPrefs);
            return sc;
        }

        private static StringCollection ScriptTableAsCreate(Table toScript, object scriptingPrefs)
        {
            var sc = new StringCollection();
            ReflectionUtils.CallMethodWithUnknownTypes<object, object>(toScript, "ScriptCreate", sc, scriptingPrefs);
            return sc;
        }
    }
}
