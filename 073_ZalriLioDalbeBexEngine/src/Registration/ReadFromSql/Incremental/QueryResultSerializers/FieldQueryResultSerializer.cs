/*
 * Writes a column record as a fixed sequence of values and rebuilds it by reading the same
 * sequence back. The stream carries no names or markers, so each value is found only by its
 * position. Serialize and Deserialize must list the same properties in the same order with
 * matching types, and a mismatch anywhere shifts every later read. Two nullable numbers are stored
 * behind a boolean presence flag. Two other values go through dedicated SqlDecimal methods.
 * Version returns a fixed number paired with this layout.
 */
using System;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental.QueryResultSerializers
{
    public class FieldQueryResultSerializer : IQueryResultSerializer<FieldQueryResult>
    {
        public void Serialize(NullableBinaryWriter writer, FieldQueryResult queryResult)
        {
            // The order from here down is the stored layout, and the reads in Deserialize mirror
            // it line for line.
            writer.Write(queryResult.TableOwner);
            writer.Write(queryResult.TypeOwner);
            writer.Write(queryResult.DRIDefaultName);
            writer.Write(queryResult.SchemaName);
            writer.Write(queryResult.Type);
            writer.Write(queryResult.IsBoundDefault);
            writer.Write(queryResult.RuleSchemaName);
            writer.Write(queryResult.Defaultid);
            writer.Write(queryResult.IsSystemNamed);
            writer.Write(queryResult.DefaultSchemaName);
            writer.Write(queryResult.XMLCollection);
            writer.Write(queryResult.XMLCollectionSchemaName);
            writer.Write(queryResult.XMLDocument);
            writer.Write(queryResult.IsPersisted);
            writer.Write(queryResult.TypeSchemaName);
            writer.Write(queryResult.Filestream);
            writer.Write(queryResult.Sparse);
            writer.Write(queryResult.ColumnSet);
            writer.Write(queryResult.DataMaskingFunction);
            
            writer.Write(queryResult.RuleName);
            writer.Write(queryResult.ComputedText);
            writer.Write(queryResult.TableName);
            writer.Write(queryResult.Length);
            writer.Write(queryResult.Identity);
            writer.Write(queryResult.IsComputed);
            writer.Write(queryResult.NotForReplication);
            writer.Write(queryResult.AllowNulls);
            writer.Write(queryResult.ColumnID);
            writer.Write(queryResult.DefaultName);
            writer.Write(queryResult.DefaultTextID);
            writer.Write(queryResult.FullTextIndexed);
            // A nullable value is written as a presence flag, followed by the value only when it
            // is present. For example, a language of 7 writes true and then 7, while null writes
            // just false.
            writer.Write(queryResult.FullTextLanguage.HasValue);
            if(queryResult.FullTextLanguage.HasValue)
            {
                // The cast unwraps the nullable so the int overload is chosen; it runs only after
                // HasValue is true, so it cannot throw.
                writer.Write((int)queryResult.FullTextLanguage);
            }
            
            writer.Write(queryResult.IdentityIncrement.HasValue);
            if(queryResult.IdentityIncrement.HasValue)
            {
                // Stored as a 64-bit value, matched by the ReadInt64 in Deserialize.
                writer.Write((long) queryResult.IdentityIncrement);
            }
            
            writer.Write(queryResult.IsRowGuidCol);
            writer.Write(queryResult.TypeName);
            writer.Write(queryResult.Precision);
            writer.Write(queryResult.Scale);
            writer.Write(queryResult.BaseTypeName);
            writer.Write(queryResult.Collation);
            writer.Write(queryResult.FullTextTypeColumn);
            writer.Write(queryResult.ColumnName);
            // The identity seed and the current identity use the SqlDecimal methods rather than a
            // plain Write. They must be read back with ReadSqlDecimal in the same order.
            writer.WriteSqlDecimal(queryResult.IdentitySeed);
            writer.WriteSqlDecimal(queryResult.IdentityCurrent);
            writer.Write(queryResult.CacheKey);
            writer.Write(queryResult.GeneratedAlwaysType);
            writer.Write(queryResult.IsHidden);
            writer.Write(queryResult.GraphType);
        }

        public FieldQueryResult Deserialize(NullableBinaryReader reader)
        {
            var result = new FieldQueryResult();
            result.TableOwner = reader.ReadString();
            result.TypeOwner = reader.ReadString();
            result.DRIDefaultName = reader.ReadString();
            result.SchemaName = reader.ReadString();
            result.Type = reader.ReadString();
            result.IsBoundDefault = reader.ReadBoolean();
            result.RuleSchemaName = reader.ReadString();
            result.Defaultid = reader.ReadInt32();
            result.IsSystemNamed = reader.ReadBoolean();
            result.DefaultSchemaName = reader.ReadString();
            result.XMLCollection = reader.ReadString();
            result.XMLCollectionSchemaName = reader.ReadString();
            result.XMLDocument = reader.ReadBoolean();
            result.IsPersisted = reader.ReadBoolean();
            result.TypeSchemaName = reader.ReadString();
            result.Filestream = reader.ReadBoolean();
            result.Sparse = reader.ReadBoolean();
            result.ColumnSet = reader.ReadBoolean();
            result.DataMaskingFunction = reader.ReadString();
            
            result.RuleName = reader.ReadString();
            result.ComputedText = reader.ReadString();
            result.TableName = reader.ReadString();
            result.Length = reader.ReadInt32();
            result.Identity = reader.ReadBoolean();
            result.IsComputed = reader.ReadBoolean();
            result.NotForReplication = reader.ReadBoolean();
            result.AllowNulls = reader.ReadBoolean();
            result.ColumnID = reader.ReadInt32();
            result.DefaultName = reader.ReadString();
            result.DefaultTextID = reader.ReadInt32();
            result.FullTextIndexed = reader.ReadBoolean();

            // Reads the presence flag written for FullTextLanguage. When it is false no value
            // follows, and the property keeps whatever it held after construction.
            if (reader.ReadBoolean())
            {
                result.FullTextLanguage = reader.ReadInt32();    
            }

            // Same flag-then-value pattern for IdentityIncrement: when the flag is false, the next
            // read is IsRowGuidCol, not an Int64.
            if (reader.ReadBoolean())
            {
                result.IdentityIncrement = reader.ReadInt64();
            }

            result.IsRowGuidCol = reader.ReadBoolean();
            result.TypeName = reader.ReadString();
            result.Precision = reader.ReadInt32();
            result.Scale = reader.ReadInt32();
            result.BaseTypeName = reader.ReadString();
            result.Collation = reader.ReadString();
            result.FullTextTypeColumn = reader.ReadString();
            result.ColumnName = reader.ReadString();
            // Seed is read before current, matching the write order; swapping them would exchange
            // the two values silently, since both have the same type.
            result.IdentitySeed= reader.ReadSqlDecimal();
            result.IdentityCurrent = reader.ReadSqlDecimal();
            result.CacheKey = reader.ReadInt32();
            result.GeneratedAlwaysType = reader.ReadInt32();
            result.IsHidden = reader.ReadBoolean();
            // GraphType is the last value, so after this read the stream sits just past this
            // record.
            result.GraphType = reader.ReadInt32();
            return result;
        }
        /// <summary>
        /// Returns a constant 3 for every instance, paired with the field order above.
        /// </summary>
        public int Version { get { return 3; } }
    }
}
