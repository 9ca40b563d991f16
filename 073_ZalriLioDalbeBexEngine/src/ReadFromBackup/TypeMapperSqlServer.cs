using System;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// Maps SQL Server xtype codes from backup system tables to the .NET type used to read each
    /// column; codes not listed fall back to object.
    /// </summary>
    internal sealed class TypeMapperSqlServer : ITypeMapper
    {
        //we are not supporting typedescriptors so we will have to make our own mapping based on the xtype
        //this just gets the conversion type qq this mapping is done accorind to sql server typing and not SQLite

        
        public System.Type GetType(int xtype)
        {
            // Several codes share a .NET type, so the switch cannot be inverted to recover an
            // xtype from a type.
            switch(xtype)
            {
                //binary types
                case 34: return typeof(byte[]); //image
                
                //character types
                case 36: return typeof(Guid); //uniqueidentifier
                // sql_variant has no single .NET type, so callers get object and must inspect the
                // runtime value.
                case 98: return typeof(object); //sql_variant
                case 165: return typeof(byte[]); //varbinary
                case 173: return typeof(string); //binary              //these shouldn't exist in system tables, don't care
                case 35: return typeof(string); //text
                case 99: return typeof(string); //ntext already converted
                case 167: return typeof(string); //varchar
                case 231: return typeof(string); //nvarchar
                case 241: return typeof(System.Data.SqlTypes.SqlXml); //xml
                
                //numeric types

                case 52: return typeof(Int16); //smallint
                case 56: return typeof(Int32); //int
                case 48: return typeof(byte); //tinyint

                //datetime types
                case 58: return typeof(DateTime); //smalldatetime
                case 61: return typeof(DateTime); //datetime
                case 189: return typeof(byte[]); //timestamp
                
                //floating point types
                case 59: return typeof(float); //real
                // money and smallmoney both map to decimal, so values keep their scale rather than
                // being read as floating point.
                case 60: return typeof(decimal); //money                     //may cause trouble ->money, smallmoney not supported in sqlite
                case 62: return typeof(double); //float
                
                //decimal types
                case 106: case 108: return typeof(decimal); //decimal //numeric

                case 122: return typeof(decimal); //smallmoney
            
                //boolean types
                case 104: return typeof(bool); //bit
                
                //converstion types
                case 127: return typeof(Int64); //esentiutils placed this cast (bigint)  

                // Fixed-length char and nchar read as string like their variable-length forms, so
                // trailing padding is kept in the value.
                case 175: return typeof(string);  //char
                case 239: return typeof(string);//nchar

                // Until we work out how to compare SQL CLR types, default to binary comparison
                case 40:    // date
                // date, time, datetime2 and datetimeoffset are read as raw bytes, so two values
                // are equal only when their stored bytes match.
                case 41:    // time
                case 42:    // datetime2
                case 43:    // datetimeoffset
                    return typeof(byte[]);
                // Unknown codes return object rather than throwing, so a new server type still
                // loads without a typed conversion.
                default: return typeof(object);
            }
        }
    }
}
