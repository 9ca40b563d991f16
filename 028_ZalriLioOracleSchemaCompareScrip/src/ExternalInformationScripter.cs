/*
 * Builds the external-table clause of a table definition. It is a parenthesized block holding the
 * access driver, the default directory, optional access parameters and the file locations,
 * followed by an optional reject limit. ScriptObject calls the helpers in that order and joins
 * their pieces.
 */
using System;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public static class ExternalInformationScripter
    {
        public static string ScriptObject(IExternalInformation externalInformation)
        {
            var typeClause = GetTypeClause(externalInformation);

            var externalDataProperties = GetExternalDataProperties(externalInformation);

            var rejectLimt = GetRejectLimt(externalInformation);

            return string.Format("({0}{1}){2}", typeClause, externalDataProperties, rejectLimt)
            ;
        }

        private static string GetRejectLimt(IExternalInformation externalInformation)
        {
            // ExternalRejectLimit is nullable. A value of 0 gives no clause, null gives REJECT
            // LIMIT UNLIMITED, and for example 50 gives REJECT LIMIT 50 on a new line.
            return externalInformation.ExternalRejectLimit != 0 ? string.Format("{0}REJECT LIMIT {1}", Environment.NewLine, externalInformation.ExternalRejectLimit.HasValue ? externalInformation.ExternalRejectLimit.Value.ToString() : "UNLIMITED") : string.Empty;
        }

        private static string GetExternalDataProperties(IExternalInformation externalInformation)
        {
            var accessParameters = GetAccessParameters(externalInformation);
            // With no access parameters, a single space separates the directory from LOCATION.
            // Each location is wrapped in single quotes with any embedded quotes doubled, so O'X
            // becomes 'O''X'. A null location becomes ''.
            return string.Format("DEFAULT DIRECTORY {0}{1}LOCATION ({2})", StringUtils.QualifyName(externalInformation.ExternalDefaultDirectory), accessParameters ?? " ",
                                 string.Join(",", externalInformation.ExternalLocations.Values.Select(loc => string.Format("'{0}'", loc?.Replace("'", "''")))));
        }

        private static string GetAccessParameters(IExternalInformation externalInformation)
        {
            if (!string.IsNullOrWhiteSpace(externalInformation.ExternalAccessParameters))
            {
                // The trimmed parameter text sits on its own line inside the parentheses, with
                // line breaks before and after the whole clause.
                return string.Format("{0}ACCESS PARAMETERS ({0}{1}{0}){0}", Environment.NewLine, (externalInformation.ExternalAccessParameters).Trim());
            }

            return null;
        }

        private static string GetTypeClause(IExternalInformation externalInformation)
        {
            if (!string.IsNullOrWhiteSpace(externalInformation.ExternalAccessDriver))
            {
                return string.Format("TYPE {0}{1}", externalInformation.ExternalAccessDriver, Environment.NewLine);
            }

            return string.Empty;
        }
    }
}
