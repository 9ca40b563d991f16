using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Text;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal static class Utils
    {
        internal static String s_TypesSql;
        internal static String s_SchemaAndTypesSql;
        internal static String s_SchemaSql;
        internal static String s_AssembliesSql;
        internal static String s_XmlSchemaCollectionsSql;
        internal static String s_ServiceMessageTypesSql;
        internal static String s_ServiceContractsSql;
        internal static String s_ServicesSql;
        internal static String s_RemoteServiceBindingsSql;
        internal static String s_RoutesSql;
        internal static String s_PartitionSchemesSql;
        internal static String s_PartitionFunctionsSql;
        internal static String s_DatabasePrincipalsSql;
        internal static String s_FullTextCatalogsSql;
        internal static String s_SymmetricKeysSql;
        internal static String s_AssymetricKeysSql;
        internal static String s_CertificatesSql;

        // Calculates the number of plus chars in a byte array and
        // returns a list of positions in poses.
        // poses position is set to where the porinting variable is after the
        // plus char position i.e. the next char to be used.
        private static int NumberOfPlusCharsInByteArray(byte[] bytes, ICollection<int> poses)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == '+')
                {
                    poses.Add(i + 1);
                }
            }
            return poses.Count;
        }

        /// <summary>
        ///     This works around a problem with SQL-created
        ///     UTF7 encoded strings.
        ///     From Microsoft:
        ///     'The UTF-7 encoding does not contain a special bit combination
        ///     that indicates that a Unicode character should be interpreted by
        ///     using the B64 decoder (like the << symbol indicates that a Unicode
        ///     character should be read by the UTF16 decoder in the UTF-16 encoding).
        ///     Therefore, when a Unicode character is encoded with the UTF-7 encoding,
        ///     the Unicode character must terminate the sequence that is read by
        ///     using the B64 decoder; that is, the Unicode character must be terminated
        ///     either by appending the hyphen character (-) or by appending any character that
        ///     cannot be decoded by the B64 decoder. In general, the Unicode character
        ///     should be terminated by appending the hyphen character.
        ///     However, when the Unicode character follows the B64 decoder by using
        ///     another character that cannot be decoded by using the B64 decoder,
        ///     the hyphen character is omitted as a performance optimization and as a code size optimization.
        ///     As a result, a Unicode character must be terminated by using
        ///     some character other than a character that can be decoded.
        ///     The hyphen character is ignored in all other cases.'
        ///     http://support.microsoft.com/kb/214719
        /// </summary>
        internal static String GetSqlServer2005UTFString(byte[] bytes)
        {
            // find instances of '+' in our byte array and record their positions
            IList<int> posOfPlusChars = new List<int>(10);
            // Each '+' position is recorded one past the '+', so the hyphen is inserted directly
            // after it. For input "a+b" the list holds 2 and the buffer becomes "a+-b".
            int numberOfPlusChars = NumberOfPlusCharsInByteArray(bytes, posOfPlusChars);
            if (numberOfPlusChars == 0)
            {
                // With no '+' there is nothing to rewrite, so the bytes are decoded as they are.
                return new UTF7Encoding().GetString(bytes);
            }
            // Create new byte array to include our hyphens and copy everything across.
            var tmpBytes = new byte[numberOfPlusChars + bytes.Length];
            var start = 0;
            var insert = 0;
            foreach (var plusPos in posOfPlusChars)
            {
                // If one '+' directly follows another, the segment between them is empty, so the
                // copy is skipped. The insert point still advances by zero.
                if (plusPos > start)
                {
                    Buffer.BlockCopy(bytes, start, tmpBytes, insert, plusPos - start);
                }
                // Advance past the copied segment. This includes the '+' itself, because plusPos
                // points just after it.
                insert += plusPos - start;
                tmpBytes[insert] = (byte)'-';
                insert++;
                start = plusPos;
            }
            // This copies whatever follows the last '+'. If the input ends in '+', start already
            // equals the length and nothing is copied, but the trailing hyphen has been written.
            if (start != bytes.Length)
            {
                Buffer.BlockCopy(bytes, start, tmpBytes, insert, bytes.Length - start);
            }
            return new UTF7Encoding().GetString(tmpBytes);
        }

        /// <summary>
        /// Bytes below 128 are read as ASCII. Every other byte is widened directly to the char with
        /// the same code (0x80-0xFF), so multi-byte UTF-8 sequences are not combined. Null or empty
        /// input returns an empty string, not null.
        /// </summary>
        internal static String GetSqlServerUTF8String(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                return "";
            }
            var sb = new StringBuilder(bytes.Length);
            var ascii = new ASCIIEncoding();
            for (var i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] < 128)
                {
                    sb.Append(ascii.GetString(bytes, i, 1)[0]);
                }
                else
                {
                    sb.Append((char)bytes[i]);
                }

            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns null for any version outside the listed ones, so callers must handle a missing
        /// queryer.
        /// </summary>
        internal static SCCTBComponentQueryer GetSchemaCollectionQueryer(SQLVersion version, BackupViews backupViews)
        {
            switch (version)
            {
                //Schema queryers are only supported in SQL Server 2005 onwards.
                case SQLVersion.SQL2005:
                case SQLVersion.SQL2008:
                case SQLVersion.SQL2008R2:
                case SQLVersion.SQL2012:
                case SQLVersion.SQL2014:
                case SQLVersion.SQLLightning:
                    return new SCXmlSchemaCollectionQueryer(backupViews) ;
                default:
                    return null;
            }
        }

        // Replace the unsafe character in the SQL string - At the moment we only replace the ' character in the SQL string to prevent the command from throwing an exception
        // The problem is that, we are not checking the SQL string trying to detect any internal error.
        // Can these be regarded as exceptions? If so, perhaps we should be logging these problems and trying to work out if sufficient work has been done to stop
        // the exception. 
        // All these can be resolved by the use of paramterised queries. However, each backup is likely to need it's own query, so a minimal viable solution will involve
        // building the object for each BackupViews.
        internal static String ReplaceUnsafeCharacters(String s)
        {
            // Null passes through unchanged. Only single quotes are doubled, so the result is fit
            // only for embedding inside a single-quoted SQL literal.
            if (s == null)
            {
                return null;
            }
            return s.Replace("'","''");
        }

        /// <summary>
        /// Unknown names fall through to the unsupported-feature populator instead of throwing. The
        /// version checks are ordered from newest to oldest, so the first match wins. For example,
        /// SQL2014 gets the 2014 tables populator, not the 2008 one.
        /// </summary>
        private static ISCSimplePopulator GetPopulatorForName(SQLVersion version, string name, BackupViews backupViews)
        {
            switch (name)
            {
                case "User":
                    return new SCUserPopulator(backupViews);
                case "DdlTriggers":
                    return new SCDdlTriggersPopulator(backupViews);
                case "Tables":
                    // This relies on SQLVersion values being ordered by release, because of the >=
                    // comparisons.
                    if (version >= SQLVersion.SQL2014) return new global::SC2014TablesPopulator(backupViews);
                    if (version >= SQLVersion.SQL2012) return new global::SC2012TablesPopulator(backupViews);
                    if (version >= SQLVersion.SQL2008) return new global::SC2008TablesPopulator(backupViews);
                    return new SCTablesPopulator(backupViews);
                case "StoredProcedures":
                    return new SCStoredProceduresPopulator(backupViews);
                case "AsymmetricKey":
                    return new SCAsymmetricKeyPopulator(backupViews);
                case "AssemblyFile":
                    return new SCAssemblyFilePopulator(backupViews);
                case "AssemblyDependencies":
                    return new SCAssemblyDependenciesPopulator(backupViews);
                case "Assemblies":
                    return version >= SQLVersion.SQL2008 ? new global::SC2008AssembliesPopulator(backupViews) : (ISCSimplePopulator)new SCAssembliesPopulator(backupViews);
                case "Index":
                    return new SCIndexPopulator(backupViews);
                case "Parameter":
                    return new SCParameterPopulator(backupViews);
                case "Function":
                    return new SCFunctionPopulator(backupViews);
                case "PartitionParameter":
                    return new SCPartitionParameterPopulator(backupViews);
                case "CommentsForDataCompare":
                    return new SCCommentsForDataComparePopulator(backupViews);
                case "ViewColumnWithDetails":
                    return new SCViewColumnWithDetailsPopulator(backupViews);
                case "View":
                    return new SCViewPopulator(backupViews);
                case "Trigger":
                    return new SCTriggerPopulator(backupViews);
                case "Field":
                    return new SCFieldPopulator(backupViews);
                case "Role":
                    return new SCRolePopulator(backupViews);
                case "XmlDependencies":
                    return new SCXmlDependenciesPopulator(backupViews);
                case "ViewColumn":
                    return new SCViewColumnPopulator(backupViews);
                case "UDTDependency":
                    return new SCUDTDependencyPopulator(backupViews);
                case "UDT":
                    return new SCUDTPopulator(backupViews);
                case "Dependencies":
                    return new global::SCDependenciesPopulator(backupViews);
                case "TableUDT":
                    return version >= SQLVersion.SQL2014
                        ? new global::SCTableUDT2014Populator(backupViews)
                        : (ISCSimplePopulator)new global::SCTableUDT2008Populator(backupViews);
                case "SqlStoplist":
                    return new global::SCStopList2008Populator(backupViews);
                case "SqlStopword":
                    return new global::SCStopword2008Populator(backupViews);
                case "Synonyms":
                    return new SCSynonymsPopulator(backupViews);
                case "SymmetricKey":
                    return new SCSymmetricKeyPopulator(backupViews);
                case "Statistics":
                    return new SCStatisticsPopulator(backupViews);
                case "Service":
                    return new SCServicePopulator(backupViews);
                case "ServiceContract":
                    return new SCServiceContractPopulator(backupViews);
                case "Rule":
                    return new SCRulePopulator(backupViews);
                case "Route":
                    return new SCRoutePopulator(backupViews);
                case "RemoteServiceBinding":
                    return new SCRemoteServiceBindingPopulator(backupViews);
                case "Queue":
                    return new SCQueuePopulator(backupViews);
                case "PartitionScheme":
                    return new SCPartitionSchemePopulator(backupViews);
                case "PartitionRangeValue":
                    return new SCPartitionRangeValuePopulator(backupViews);
                case "PartitionFunction":
                    return new SCPartitionFunctionPopulator(backupViews);
                case "MessageType":
                    return new SCMessageTypePopulator(backupViews);
                case "Members":
                    return new SCMembersPopulator(backupViews);
                case "Keys":
                    return new SCKeysPopulator(backupViews);
                case "ID":
                    return new SCIDPopulator(backupViews);
                case "EventNotification":
                    return new SCEventNotificationPopulator(backupViews);
                case "Default":
                    return new SCDefaultPopulator(backupViews);
                case "Counts":
                    return new SCCountsPopulator(backupViews);
                case "Contracts":
                    return new SCContractsPopulator(backupViews);
                case "ContractMessage":
                    return new SCContractMessagePopulator(backupViews);
                case "Constraints":
                    return new SCConstraintsPopulator(backupViews);
                case "Comment":
                    return new SCCommentPopulator(backupViews);
                case "Certificate":
                    return new SCCertificatePopulator(backupViews);
                case "Catalog":
                    return new SCCatalogPopulator(backupViews);
                case "Schema":
                    return new SCSchemaPopulator(backupViews);
                default:
                    return new SCUnsupportedFeatureSimplePopulator();
            }
        }

        //Entry point for all populators. End user has no choice on the version of SQL Server
        internal static ISCSimplePopulator GetPopulator(SQLVersion version, String classBaseName, BackupViews backupViews)
        {
            // Any version outside the listed ones gets the unsupported-feature populator,
            // regardless of name.
            switch (version)
            {             //Populators only supported in SQL Server 2005 and onwards.
                case SQLVersion.SQL2005:
                case SQLVersion.SQL2008:
                case SQLVersion.SQL2008R2:
                case SQLVersion.SQL2012:
                case SQLVersion.SQL2014:                
                case SQLVersion.SQLLightning:
                    return GetPopulatorForName(version, classBaseName, backupViews);
                default:
                    return new SCUnsupportedFeatureSimplePopulator();
            }
        }

        // Additional query helper methods.

        private static Object GetObjectInternal(BackupViews backupViews, String sql, int oid, String name)
        {
            // The command is cast to SQLiteCommand, so this only works when backupViews hands out
            // SQLite commands.
            var command = backupViews.GetCommand();
            var command1 = (SQLiteCommand) command;

            command1.CommandText = sql;
            command1.CommandTimeout = SCCTBComponentQueryer.GetTimeout();
            // Every query built by InitSQL binds its key through @id, so they all share this one
            // parameter.
            command1.Parameters.AddWithValue("@id", oid);
            var results = DatabaseHelperResultSetDataReader.NewInstance(command1, command1.ExecuteReader());
            Object retObj = null;
            // Only the first row is read. A missing row gives null, which the callers treat the
            // same as DBNull.
            if (results.Read())
            {
                retObj = results[name];
            }
            results.Close();
            return retObj;
        }

        internal static String DoUserNameQuery(BackupViews backupViews, String sql, int oid)
        {
            object result = GetObjectInternal(backupViews, sql, oid, "principal_id");
            // The column is cast to int, so the query must return principal_id as an integer.
            return (result != null && result != DBNull.Value) ? backupViews.USER_NAME((int)result) : null;
        }

        internal static String DoSchemaNameQuery(BackupViews backupViews, String sql, int oid)
        {
            object result = GetObjectInternal(backupViews, sql, oid, "schema_id");
            return (result != null && result != DBNull.Value) ? backupViews.SCHEMA_NAME((int)result) : null;
        }

        internal static String DoNameQuery(BackupViews backupViews, String sql, int oid)
        {
            object result = GetObjectInternal(backupViews, sql, oid, "name");
            // Null is returned both when there is no row and when the name is NULL.
            return (result != null && result != DBNull.Value) ? (string) result : null;
        }

        /// <summary>
        /// This must run before the s_*Sql fields are used, because they stay null until then. View
        /// names come from backupView and are concatenated into the SQL text; only the id is
        /// parameterised.
        /// </summary>
        internal static void InitSQL(BackupViews backupView)
        {
             s_TypesSql = "SELECT t.name AS name, t.schema_id AS schema_id FROM " + backupView.GetView(BackupView.Type).ViewName +
                                    " t WHERE t.user_type_id = @id";

            s_SchemaAndTypesSql = "SELECT s.name AS name FROM " + backupView.GetView(BackupView.Schema).ViewName + " s \r\n" +
                "                   INNER JOIN " + backupView.GetView(BackupView.Type).ViewName + " AS t ON t.schema_id=s.schema_id" +
                    " WHERE t.user_type_id=@id";

            s_SchemaSql = "SELECT ss2.name AS name, ss2.principal_id AS principal_id FROM " + backupView.GetView(BackupView.Schema).ViewName +
                                    " ss2 WHERE ss2.schema_id = @id";

            s_AssembliesSql = "SELECT sa2.name AS name, sa2.principal_id AS principal_id FROM " + backupView.GetView(BackupView.Assembly).ViewName +
                                    " sa2 WHERE sa2.assembly_id = @id";

            s_XmlSchemaCollectionsSql = "SELECT sxsc2.name AS name, sxsc2.schema_id AS schema_id FROM " + backupView.GetView(BackupView.XmlSchemaCollection).ViewName +
                                    " sxsc2 WHERE sxsc2.xml_collection_id = @id";

            s_ServiceMessageTypesSql = "SELECT smt2.name AS name, smt2.principal_id AS principal_id FROM " + backupView.GetView(BackupView.ServiceMessageType).ViewName +
                                    " smt2 WHERE smt2.message_type_id = @id";

            s_ServiceContractsSql = "SELECT ssc2.name AS name, ssc2.principal_id AS principal_id FROM " + backupView.GetView(BackupView.ServiceContract).ViewName +
                                    " ssc2 WHERE ssc2.service_contract_id = @id";

            s_ServicesSql = "SELECT ss2.name AS name, ss2.principal_id AS principal_id FROM " + backupView.GetView(BackupView.Service).ViewName +
                                    " ss2 WHERE ss2.service_id = @id";

            s_RemoteServiceBindingsSql = "SELECT srs2.name AS name, srs2.principal_id AS principal_id FROM " + backupView.GetView(BackupView.RemoteServiceBinding).ViewName +
                                    " srs2 WHERE srs2.remote_service_binding_id = @id";

            s_RoutesSql = "SELECT sr2.name AS name, sr2.principal_id AS principal_id FROM " + backupView.GetView(BackupView.Route).ViewName +
                                    " sr2 WHERE sr2.route_id = @id";

            s_PartitionSchemesSql = "SELECT sps2.name AS name FROM " + backupView.GetView(BackupView.PartitionSchemes).ViewName +
                                    " sps2 WHERE sps2.data_space_id = @id";

            s_PartitionFunctionsSql = "SELECT spf2.name AS name FROM " + backupView.GetView(BackupView.PartitionFunctions).ViewName +
                                    " spf2 WHERE spf2.function_id = @id";

            // Aliasing owning_principal_id as principal_id lets DoUserNameQuery be reused for
            // principals.
            s_DatabasePrincipalsSql = "SELECT sp2.name as name, sp2.owning_principal_id AS principal_id FROM " + backupView.GetView(BackupView.DatabasePrincipals).ViewName +
                                    " sp2 WHERE sp2.principal_id = @id";

            s_FullTextCatalogsSql = "SELECT sft2.name AS name, sft2.principal_id AS principal_id FROM " + backupView.GetView(BackupView.FullTextCatalogs).ViewName +
                                    " sft2 WHERE sft2.fulltext_catalog_id = @id";

            s_SymmetricKeysSql = "SELECT ssk2.name AS name, ssk2.principal_id AS principal_id FROM " + backupView.GetView(BackupView.SymmetricKeys).ViewName +
                                    " ssk2 WHERE ssk2.symmetric_key_id = @id";

            s_AssymetricKeysSql = "SELECT sak2.name AS name, sak2.principal_id AS principal_id FROM " + backupView.GetView(BackupView.AssymetricKeys).ViewName +
                                    " sak2 WHERE sak2.asymmetric_key_id = @id";

            s_CertificatesSql = "SELECT sc2.name AS name, sc2.principal_id AS principal_id FROM " + backupView.GetView(BackupView.Certificates).ViewName +
                                    " sc2 WHERE sc2.certificate_id = @id";
        }
    }
}
