/*
 * Loads the Microsoft.SqlServer.Types assembly once per process and exposes its hierarchyid,
 * geometry and geography types, their public static Parse methods and a FastParseInvoker built
 * from each. The constructor first tries to load the assembly by its strong name. If that fails,
 * it reads the assembly's file contents from the connected database's catalog, appends them in
 * file_id order and loads the result from bytes. The loaded assembly is cached in a static field
 * that every instance shares. The types, methods and invokers are still looked up again for each
 * new instance.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;
using System.Reflection;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    /// <summary>
    /// Utility class for instant initialization of types/methods used during data generation
    /// </summary>
    internal class BuiltInCLRTypeUtils
    {
        /// <summary>
        /// Returns the binary content of each file registered for that assembly in the current
        /// database, ordered by file_id so the rows can be appended in sequence into one image.
        /// </summary>
        private const string c_SQLTypesAssemblies = @"SELECT f.content FROM sys.assemblies a
	INNER JOIN sys.assembly_files f
		ON a.assembly_id = f.assembly_id
WHERE a.Name = 'Microsoft.SqlServer.Types'
ORDER BY f.file_id";
        /// <summary>
        /// Shared by all instances; once it is set, later constructions skip both the strong-name
        /// load and the database query.
        /// </summary>
        private static Assembly m_SqlTypesAssembly;

        public BuiltInCLRTypeUtils(ConnectionProperties connectionProperties)
        {
            if (m_SqlTypesAssembly == null)
            {
                try
                {
                    // Any exception from this load is swallowed and leaves the field null, which
                    // sends control to the database fallback below.
                    m_SqlTypesAssembly = Assembly.Load("Microsoft.SqlServer.Types, Version=10.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91");
                }
                catch
                {
                    m_SqlTypesAssembly = null; 
                }

                if (m_SqlTypesAssembly == null)
                {
                    // For various reasons, the .NET version of the assembly is not always present in certain versions of SQL Server.
                    // Thus we need have an alternative way of obtaining this assembly: grab it from the database we are connected to
                    // and load it dynamically
                    using (var memoryStream = new MemoryStream())
                    using (var sqlConnection = new SqlConnection(connectionProperties.ToString()))
                    {
                        sqlConnection.Open();

                        using (var cmd = new SqlCommand(c_SQLTypesAssemblies, sqlConnection))
                        {
                            using (var reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    SqlBytes bytes = reader.GetSqlBytes(0);
                                    // Each row's bytes are appended in query order, so the stream
                                    // ends up holding the files' contents back to back.
                                    memoryStream.Write(bytes.Buffer, 0, bytes.Buffer.Length);
                                }
                            }
                        }

                        // If the query returned no rows, the array is empty and this load throws
                        // instead of producing an assembly.
                        m_SqlTypesAssembly = Assembly.Load(memoryStream.ToArray());
                    }
                }
            }

            // GetType returns null for a name the assembly does not contain; the GetMethod calls
            // below would then throw NullReferenceException.
            SqlHierarchyIdType = m_SqlTypesAssembly.GetType("Microsoft.SqlServer.Types.SqlHierarchyId");
            SqlGeometoryType = m_SqlTypesAssembly.GetType("Microsoft.SqlServer.Types.SqlGeometry");
            SqlGeographyType = m_SqlTypesAssembly.GetType("Microsoft.SqlServer.Types.SqlGeography");

            // Only public static members named Parse are looked up; each result feeds an invoker
            // below, so these lookups must run first.
            SqlHierarchyIdParseMethodInfo = SqlHierarchyIdType.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static);
            SqlGeometoryParseMethodInfo = SqlGeometoryType.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static);
            SqlGeographyParseMethodInfo = SqlGeographyType.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static);

            // Each invoker wraps the Parse method of its own type; the three are created in a
            // different order from their declarations, but each pairing matches.
            SqlHierarchyIdFastParseInvoker = new FastParseInvoker(SqlHierarchyIdParseMethodInfo);
            SqlGeographyFastParseInvoker = new FastParseInvoker(SqlGeographyParseMethodInfo);
            SqlGeometryFastParseInvoker = new FastParseInvoker(SqlGeometoryParseMethodInfo);
        }

        /// <summary>
        /// Get-only properties, assigned once in the constructor and never changed afterwards.
        /// </summary>
        public Type SqlHierarchyIdType { get; }
        public Type SqlGeometoryType { get; }
        public Type SqlGeographyType { get; }

        public MethodInfo SqlHierarchyIdParseMethodInfo { get; }
        public MethodInfo SqlGeometoryParseMethodInfo { get; }
        public MethodInfo SqlGeographyParseMethodInfo { get; }

        public FastParseInvoker SqlHierarchyIdFastParseInvoker { get; }
        public FastParseInvoker SqlGeographyFastParseInvoker { get; }
        public FastParseInvoker SqlGeometryFastParseInvoker { get; }
    }
}
