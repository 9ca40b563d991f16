/*
 * Supplies fixed SQL query text for reading schema metadata from Azure SQL databases, inheriting
 * every query from DMVQueryTextProvider2017 except the three overridden here. Each override simply
 * returns a constant string, with no shared state and no required call order.
 */
using System;
using System.Linq;
using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql
{
    internal class DMVQueryTextProviderAzureV12 : DMVQueryTextProvider2017
    {
        public override String GetSqlUserScript()
        {
            // Keeps principals whose type letter appears in 'USGCK' (CHARINDEX above zero); guest
            // is kept only when the left join finds a CONNECT ('CO') permission for it. loginname,
            // CertName and AsymKeyName are constant NULL columns.
            return @"
SELECT dp.name AS name, 
dp.type AS type,
dp.sid as sid,
NULL AS loginname,
NULL AS CertName,
NULL AS AsymKeyName,
dp.default_schema_name AS DefaultSchema
from sys.database_principals AS dp WITH (NOLOCK)
LEFT JOIN sys.database_permissions AS dbp  WITH (NOLOCK) ON dbp.grantee_principal_id = dp.principal_id and dbp.type = N'CO'
WHERE CHARINDEX(dp.type,'USGCK')>0
AND (dp.name!='guest' OR dbp.type IS NOT NULL)
";
        }

        public override string GetSqlSettingScript()
        {
            // DB_NAME() limits the row to the current database.
            return @"SELECT
d.is_fulltext_enabled AS FullTextEnabled
FROM sys.databases d
WHERE d.name = DB_NAME()
";
        }

        public override string GetSqlSecurityPoliciesScript()
        {
            // Left joins keep a policy without predicates as one row with NULL predicate columns;
            // a policy with two predicates yields two rows repeating the policy columns.
            return @"
SELECT  sp.object_id AS SecurityPolicyId ,
        ssp.name AS SecurityPolicySchema ,
        sp.name AS SecurityPolicyName ,
        p.name AS SecurityPolicyOwner ,
        sp.is_enabled AS State ,
        sp.is_not_for_replication AS NotForReplication ,
        st.name AS SecurityPredicateTableOrViewSchema ,
        o.name AS SecurityPredicateTableOrViewName ,
        spr.predicate_definition AS SecurityPredicateFunctionDefinition ,
        spr.predicate_type AS SecurityPredicateType ,
        spr.operation AS BlockDmlOperation
FROM    sys.security_policies sp
        LEFT JOIN sys.security_predicates spr ON spr.object_id = sp.object_id
        LEFT JOIN sys.database_principals p ON p.principal_id = sp.principal_id
        LEFT JOIN sys.objects o ON spr.target_object_id = o.object_id
        LEFT JOIN sys.schemas st ON st.schema_id = o.schema_id
        LEFT JOIN sys.schemas ssp ON ssp.schema_id = sp.schema_id
";
        }
    }
}
