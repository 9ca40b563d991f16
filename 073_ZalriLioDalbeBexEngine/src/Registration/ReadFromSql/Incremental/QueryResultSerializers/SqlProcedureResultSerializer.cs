using System;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental.QueryResultSerializers
{
    public class SqlProcedureResultSerializer : IQueryResultSerializer<SqlProcedureResult>
    {
        public void Serialize(NullableBinaryWriter writer, SqlProcedureResult queryResult)
        {
            writer.Write(queryResult.IsSystemObject);
            writer.Write(queryResult.Encrypted);
            writer.Write(queryResult.ExecuteAsOwner);
            writer.Write(queryResult.ExecuteAs);
            writer.Write(queryResult.AssemblyMethod);
            writer.Write(queryResult.AssemblyClass);
            writer.Write(queryResult.Assembly);
            writer.Write(queryResult.ProcedureType);
            writer.Write(queryResult.IsAnsiNulls);
            writer.Write(queryResult.IsQuotedIdentifier);
            writer.Write(queryResult.IsNativelyCompiled);
            writer.Write(queryResult.TextID);
            writer.Write(queryResult.ID);
            writer.Write(queryResult.ProcedureName);
            writer.Write(queryResult.ProcedureOwner);
            writer.Write(queryResult.SchemaName);
            writer.Write(queryResult.LastModified.ToBinary());
        }

        public SqlProcedureResult Deserialize(NullableBinaryReader reader)
        {
            var result = new SqlProcedureResult();
            result.IsSystemObject = reader.ReadBoolean();
            result.Encrypted = reader.ReadBoolean();
            result.ExecuteAsOwner = reader.ReadBoolean();
            result.ExecuteAs = reader.ReadString();
            result.AssemblyMethod = reader.ReadString();
            result.AssemblyClass = reader.ReadString();
            result.Assembly = reader.ReadString();
            result.ProcedureType = reader.ReadString();
            result.IsAnsiNulls = reader.ReadBoolean();
            result.IsQuotedIdentifier = reader.ReadBoolean();
            result.IsNativelyCompiled = reader.ReadBoolean();
            result.TextID = reader.ReadInt32();
            result.ID = reader.ReadInt32();
            result.ProcedureName = reader.ReadString();
            result.ProcedureOwner = reader.ReadString();
            result.SchemaName = reader.ReadString();
            result.LastModified = DateTime.FromBinary(reader.ReadInt64());
            return result;
        }

        public int Version { get { return 0; } }
    }
}
