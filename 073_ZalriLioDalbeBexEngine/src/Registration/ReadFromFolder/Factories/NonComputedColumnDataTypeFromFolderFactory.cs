/*
 * Works out the SQL type of a plain, non-computed table column read from script files, and fills
 * in that column's Field description along the way. CreateNonComputedColumnDataType works in three
 * stages. First it maps the parsed type name to a SqlType and rewrites synonyms to their canonical
 * names. Then it either applies per-type defaults, when the column was declared without
 * parameters, or reads size, scale and precision from the declared parameters. The factory keeps
 * two constructor settings: the server major version used in the type lookup, and the collation
 * given to character columns that declare none. The returned SqlType can differ from the lookup
 * result; for example, FLOAT(10) comes back as Real.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    /// <summary>
    /// Holds only readonly settings, and CreateNonComputedColumnDataType writes only to the Field
    /// passed to it, so one instance can be reused for every column.
    /// </summary>
    internal sealed class NonComputedColumnDataTypeFromFolderFactory
    {
        /// <summary>
        /// Only its numeric value is used, compared against 10 to choose the form of the built-in
        /// type lookup.
        /// </summary>
        private readonly SQLVersion m_ServerMajorVersion;
        /// <summary>
        /// Collation assigned to character and text columns whose definition carries none, and to
        /// sysname columns in every case.
        /// </summary>
        private readonly string m_DefaultCollation;

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3", Justification = "By convention, all column names are not null")]
        public NonComputedColumnDataTypeFromFolderFactory(SQLVersion serverMajorVersion, string defaultCollation)
        {
            m_ServerMajorVersion = serverMajorVersion;
            m_DefaultCollation = defaultCollation;
        }

        /// <summary>
        /// Mutates f in place (type name, schema, size, precision, scale, collation and sometimes
        /// nullability) and returns the SqlType the column ends up with. Any Field member that no
        /// branch touches keeps whatever value f already had.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This functionality is likely due to be removed. See comments in below code.")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Convert.#ToString(System.Object)", Justification = "We assume the constant value will be convertible to sqlcatalogbase.Perform")]
        public SqlType CreateNonComputedColumnDataType(Field f, ColumnDefinition colDef)
        {
            // Starts as Empty and stays Empty for user-defined types other than geography,
            // geometry and hierarchyid, which sends them to the default branch of the
            // parameterless switch below.
            SqlType er = SqlType.Empty;

            // Set the defined size based on the DataType.Length
            f.DefinedSize = colDef.DataType.Length;

            // An unqualified type name leaves f.TypeSchemaName as it was rather than clearing it.
            if (!string.IsNullOrEmpty(colDef.DataType.Name.Schema))
            {
                f.TypeSchemaName = colDef.DataType.Name.Schema;
            }
            // This is the name as written, e.g. 'integer'; the synonym switch below may replace it
            // with the canonical spelling.
            f.TypeName = colDef.DataType.Name.Object;

            // This lower-cased copy drives the type lookup, the CLR type check and the sysname
            // check, and it is not updated when TypeName is rewritten.
            var typeNameString = colDef.DataType.Name.Object.ToLower();
            if (colDef.DataType.Name.IsBuiltInDataType)
            {
                // DOUBLE PRECISION is resolved before the lookup, and TypeName becomes 'float', so
                // the synonym switch sees 'float' rather than the two-word name.
                if (colDef.DataType.BuiltInType == BuiltInDataType.DoublePrecision)
                {
                    er = SqlType.Float;
                    f.TypeName = "float";
                }
                else
                {
                    // The second argument is true when the server major version is 10 or above.
                    er = Datatype.GetSqlType(typeNameString, (int)m_ServerMajorVersion >= 10);
                }

                // Determine how to specialise SqlType generically and override the TypeName based on the DataType's attributes

                // Determine whether or not we are dealing with
                // * national unicode data or
                // * varying-sized data
                bool isVarying = colDef.DataType.IsVarying;
                bool isNational = colDef.DataType.IsNational;

                // Read after the possible 'float' override and compared in invariant lower case,
                // so 'INTEGER' and 'integer' match alike.
                string dataTypeName = f.TypeName.ToLower(CultureInfo.InvariantCulture);

                // Only synonyms are handled here; types not listed keep the lookup result and the
                // name as written.
                switch (er)
                {
                    case SqlType.Other:
                        f.TypeSchemaName = "sys";
                        break;

                    case SqlType.Binary:
                        if (isVarying)
                        {
                            er = SqlType.Varbinary;
                            f.TypeName = "varbinary";
                        }
                        break;

                    // Order matters: varying and national together are tested first, so 'national
                    // character varying' becomes nvarchar instead of stopping at nchar or varchar.
                    // Plain 'char' needs no change; only the spelled-out 'character' is renamed.
                    case SqlType.Char:
                        if (isVarying && isNational)
                        {
                            er = SqlType.NVarchar;
                            f.TypeName = "nvarchar";
                        }
                        else if (isVarying)
                        {
                            er = SqlType.Varchar;
                            f.TypeName = "varchar";
                        }
                        else if (isNational)
                        {
                            er = SqlType.NChar;
                            f.TypeName = "nchar";
                        }
                        else if (dataTypeName == "character")
                        {
                            f.TypeName = "char";
                        }
                        break;


                    case SqlType.Integer32:
                        if (dataTypeName == "integer")
                        {
                            f.TypeName = "int";
                        }
                        break;

                    case SqlType.Decimal:
                        if (dataTypeName == "dec")
                        {
                            f.TypeName = "decimal";
                        }
                        break;


                    // 'national text' becomes ntext; plain text is left alone.
                    case SqlType.Text:
                        if (isNational)
                        {
                            // Two special cases...
                            // this and the "character" data type converted to "char"
                            er = SqlType.NText;
                            f.TypeName = "ntext";
                        }

                        break;

                    // 'rowversion' is stored under the name 'timestamp', while the SqlType is
                    // already Timestamp from the lookup.
                    case SqlType.Timestamp:
                        if (dataTypeName == "rowversion")
                        {
                            f.TypeName = "timestamp";
                        }
                        // else do nothing, getSQLType() did the work for us
                        break;
                }
            }
            else
            {
                // not a built in data type, change sqlType to our new mini CLR type representation
                if (typeNameString == "geography" || typeNameString == "geometry"
                    || typeNameString == "hierarchyid")
                {
                    // These three names are marked ClrType; any other non-built-in name keeps
                    // SqlType.Empty.
                    er = SqlType.ClrType;
                }

                // else do nothing, Datatype.Other already set the sqlType to SqlType.Other
            }

            // No parenthesised parameters were declared, so size and precision come from the
            // SqlType default extension methods, and scales are set as literals: datetime gets
            // scale 3, money and smallmoney get 4, date gets 0, and time, datetime2 and
            // datetimeoffset get 7.
            if (colDef.DataType.Parameters == null)
            {
                // set defaults where necessary - see http://msdn.microsoft.com/en-gb/library/ms187752(SQL.90).aspx
                switch (er)
                {
                    case SqlType.Binary:
                        f.DefinedSize = er.DefaultDefinedSize();
                        break;

                    case SqlType.Boolean:
                        f.DefinedSize = er.DefaultDefinedSize();
                        f.Precision = er.DefaultPrecision();
                        break;

                    case SqlType.Char:
                    case SqlType.NChar:
                        f.DefinedSize = er.DefaultDefinedSize();
                        // Character types take the column's own collation when one is given and
                        // the factory default otherwise; the text and varying cases below repeat
                        // this rule.
                        if (colDef.Collation != null)
                        {
                            f.Collation = colDef.Collation;
                        }
                        else
                        {
                            f.Collation = m_DefaultCollation;
                        }
                        break;

                    case SqlType.DateTime:
                        f.DefinedSize = er.DefaultDefinedSize();
                        f.Precision = er.DefaultPrecision();
                        f.Scale = 3;
                        break;

                    case SqlType.Date:
                        f.DefinedSize = er.DefaultDefinedSize();
                        f.Precision = er.DefaultPrecision();
                        f.Scale = 0;
                        break;

                    case SqlType.Time:
                        f.DefinedSize = er.DefaultDefinedSize();
                        f.Precision = er.DefaultPrecision();
                        f.Scale = 7;
                        break;

                    case SqlType.DateTimeOffset:
                        f.DefinedSize = er.DefaultDefinedSize();
                        f.Precision = er.DefaultPrecision();
                        f.Scale = 7;
                        break;

                    case SqlType.DateTime2:
                        f.DefinedSize = er.DefaultDefinedSize();
                        f.Precision = er.DefaultPrecision();
                        f.Scale = 7;
                        break;

                    // Decimal and numeric get the default size and precision, but Scale keeps
                    // whatever f already holds.
                    case SqlType.Decimal:
                    case SqlType.Numeric:
                        f.DefinedSize = er.DefaultDefinedSize();
                        f.Precision = er.DefaultPrecision();

                        // Explicitly not setting a scale. this turns into a problem down the line later. see Model/Column and ValueObjects/SQLSchemaObject
                        break;

                    case SqlType.Float:
                        f.DefinedSize = er.DefaultDefinedSize();
                        f.Precision = er.DefaultPrecision();
                        break;

                    case SqlType.NText:
                    case SqlType.Text:
                        f.DefinedSize = er.DefaultDefinedSize();
                        if (colDef.Collation != null)
                        {
                            f.Collation = colDef.Collation;
                        }
                        else
                        {
                            f.Collation = m_DefaultCollation;
                        }
                        break;

                    case SqlType.Image:
                        f.DefinedSize = er.DefaultDefinedSize();
                        break;

                    // Only the size is set here; Precision is left untouched.
                    case SqlType.Integer32:
                        f.DefinedSize = er.DefaultDefinedSize();

                        // leave these as is, default
                        break;

                    case SqlType.Money:
                        f.DefinedSize = er.DefaultDefinedSize();
                        f.Scale = 4;
                        f.Precision = er.DefaultPrecision();
                        break;

                    case SqlType.NVarchar:
                        f.DefinedSize = er.DefaultDefinedSize();
                        if (colDef.Collation != null)
                        {
                            f.Collation = colDef.Collation;
                        }
                        else
                        {
                            f.Collation = m_DefaultCollation;
                        }
                        break;

                    case SqlType.Real:
                        f.DefinedSize = er.DefaultDefinedSize();
                        f.Precision = er.DefaultPrecision();
                        break;

                    case SqlType.SmallDatetime:
                        f.DefinedSize = er.DefaultDefinedSize();
                        f.Precision = er.DefaultPrecision();
                        break;

                    case SqlType.Integer16:
                        f.DefinedSize = er.DefaultDefinedSize();
                        f.Precision = er.DefaultPrecision();
                        break;

                    case SqlType.SmallMoney:
                        f.DefinedSize = er.DefaultDefinedSize();
                        f.Scale = 4;
                        f.Precision = er.DefaultPrecision();
                        break;

                    case SqlType.Variant:
                        f.DefinedSize = er.DefaultDefinedSize();
                        break;

                    // Size is the literal 8 rather than a default lookup. AllowNulls becomes true
                    // only when the column explicitly says NULL, so an unspecified or NOT NULL
                    // column ends up non-nullable.
                    case SqlType.Timestamp:
                        f.DefinedSize = 8;
                        f.AllowNulls = colDef.Nullability == Nullability.Null;
                        break;

                    case SqlType.Varbinary:
                        f.DefinedSize = er.DefaultDefinedSize();
                        break;

                    case SqlType.Varchar:
                        f.DefinedSize = er.DefaultDefinedSize();
                        if (colDef.Collation != null)
                        {
                            f.Collation = colDef.Collation;
                        }
                        else
                        {
                            f.Collation = m_DefaultCollation;
                        }
                        break;

                    case SqlType.Xml:
                        f.DefinedSize = er.DefaultDefinedSize();
                        break;

                    // Reached by every SqlType not listed above, including Empty, ClrType and
                    // Other. Unless the name is sysname, f keeps the seeded DefinedSize and no
                    // defaults are applied.
                    default:
                        if (typeNameString == "sysname")
                        {
                            // sysname needs special treatment. because in the new type system, this actually gets mapped to the CLR type: string
                            // this treatment manages defined size, nullabilityand collation, then sets er to SqlType.other
                            f.DefinedSize = 128; // as the manual says apparently.
                            // An explicit NULL or NOT NULL on the column wins; only an unspecified
                            // nullability is forced to non-nullable.
                            if (f.NullabilityExplicitlySet == false)
                            {
                                f.AllowNulls = false; // as the manual says apparently.
                            }
                            // Collation here always comes from the factory default, even if the
                            // column declared its own.
                            f.Collation = m_DefaultCollation;
                            f.TypeName = typeNameString;
                            f.TypeSchemaName = "sys";
                            // The returned type becomes Other with schema 'sys', the same pairing
                            // the synonym switch gives SqlType.Other.
                            er = SqlType.Other;
                        }
                        break;
                }
            }
            else
            {
                // set scale where appropriate, and happens when is it too?
                // also, seeing as the size of parameters is unbounded (now that we allow slurping in of FILESTREAM sizes,
                // which can be up to maxInt big), I changed parameters.size to integer, so layers above can set them to be this big
                // there, so we need to actually do some bounds checking here and tweak the parameters up to what we can give sensible definedsize
                // to - max(Int32)
                if (colDef.DataType.Parameters.HasScale)
                {
                    // Scale is copied before the per-type switch, so the datetime2, time and
                    // datetimeoffset cases below overwrite it with the declared Size.
                    f.Scale = colDef.DataType.Parameters.Scale;
                }

                // A named parameter such as (max) sets DefinedSize to -1 and leaves precision
                // alone. Only the four char and varchar types get a collation here, so
                // varchar(max) is collated but varbinary(max) is not.
                if (colDef.DataType.Parameters.IsNamed)
                {
                    // sometimes we've got "decimal (max)" etc
                    f.DefinedSize = -1;

                    if (er == SqlType.NChar || er == SqlType.Char || er == SqlType.NVarchar || er == SqlType.Varchar)
                    {
                        if (colDef.Collation != null)
                        {
                            f.Collation = colDef.Collation;
                        }
                        else
                        {
                            f.Collation = m_DefaultCollation;
                        }
                    }

                    // ignore varbinary, ntext etc.. no collation required
                }
                else
                {
                    // do bounds and exception checks here now, just before the final set operations
                    switch (er)
                    {
                        // Size is the declared precision: decimal(10,2) gives Precision 10 and
                        // DefinedSize 10, with the 2 already copied to Scale above.
                        case SqlType.Decimal:
                        case SqlType.Numeric:
                            f.Precision = colDef.DataType.Parameters.Size;
                            f.DefinedSize = colDef.DataType.Parameters.Size;
                            break;

                        case SqlType.DateTime2:
                            // Fractional-second digits 0 to 7 are accepted. Precision is 19 for 0
                            // and Size + 20 otherwise, so datetime2(3) gives Precision 23, Scale 3
                            // and DefinedSize 7.
                            if (colDef.DataType.Parameters.Size >= 0 && colDef.DataType.Parameters.Size <= 7)
                            {
                                if (colDef.DataType.Parameters.Size == 0)
                                {
                                    f.Precision = 10 + 9; // DATETIME precision
                                }
                                else
                                {
                                    f.Precision = colDef.DataType.Parameters.Size + 10 + 10; // P + 10 + S
                                }
                                f.Scale = colDef.DataType.Parameters.Size;

                                // DefinedSize rises in bands of declared digits: 0 to 2 give 6, 3
                                // and 4 give 7, and 5 to 7 give 8.
                                if (colDef.DataType.Parameters.Size < 3)
                                {
                                    f.DefinedSize = 6;
                                }
                                else if (colDef.DataType.Parameters.Size < 5)
                                {
                                    f.DefinedSize = 7;
                                }
                                else
                                {
                                    f.DefinedSize = 8;
                                }
                            }
                            else
                            {
                                // Any scale outside 0 to 7, such as datetime2(9) or a negative
                                // value, replaces precision, scale and size with the type's
                                // defaults.
                                f.Precision = SqlType.DateTime2.DefaultPrecision();
                                f.Scale = SqlType.DateTime2.DefaultScale();
                                f.DefinedSize = SqlType.DateTime2.DefaultDefinedSize();
                            }

                            break;

                        case SqlType.Time:
                            // Out-of-range time scales fall back to the defaults, including the
                            // type's default scale.
                            if (colDef.DataType.Parameters.Size >= 0 && colDef.DataType.Parameters.Size <= 7)
                            {
                                // Precision is 10 for time(0) and Size + 11 otherwise, so time(3)
                                // gives Precision 14, Scale 3 and DefinedSize 4. Sizes run 3, 4
                                // and 5 over the same 0–2, 3–4 and 5–7 bands as datetime2.
                                if (colDef.DataType.Parameters.Size == 0)
                                {
                                    f.Precision = 10; // DATETIME precision
                                }
                                else
                                {
                                    f.Precision = colDef.DataType.Parameters.Size + 11; // P + 10
                                }
                                f.Scale = colDef.DataType.Parameters.Size;

                                if (colDef.DataType.Parameters.Size < 3)
                                {
                                    f.DefinedSize = 3;
                                }
                                else if (colDef.DataType.Parameters.Size < 5)
                                {
                                    f.DefinedSize = 4;
                                }
                                else
                                {
                                    f.DefinedSize = 5;
                                }
                            }
                            else
                            {
                                f.Precision = SqlType.Time.DefaultPrecision();
                                f.Scale = SqlType.Time.DefaultScale();
                                f.DefinedSize = SqlType.Time.DefaultDefinedSize();
                            }

                            break;

                        case SqlType.DateTimeOffset:
                            // Uses the same bands as time and datetime2. Precision is 26 for scale
                            // 0 and Size + 27 otherwise, so datetimeoffset(7) gives Precision 34,
                            // Scale 7 and DefinedSize 10; out-of-range scales take the type
                            // defaults.
                            if (colDef.DataType.Parameters.Size >= 0 && colDef.DataType.Parameters.Size <= 7)
                            {
                                if (colDef.DataType.Parameters.Size == 0)
                                {
                                    f.Precision = 26; // DATETIMEOFFSET precision
                                }
                                else
                                {
                                    f.Precision = colDef.DataType.Parameters.Size + 27;
                                }
                                f.Scale = colDef.DataType.Parameters.Size;

                                if (colDef.DataType.Parameters.Size < 3)
                                {
                                    f.DefinedSize = 8;
                                }
                                else if (colDef.DataType.Parameters.Size < 5)
                                {
                                    f.DefinedSize = 9;
                                }
                                else
                                {
                                    f.DefinedSize = 10;
                                }
                            }
                            else
                            {
                                f.Precision = SqlType.DateTimeOffset.DefaultPrecision();
                                f.Scale = SqlType.DateTimeOffset.DefaultScale();
                                f.DefinedSize = SqlType.DateTimeOffset.DefaultDefinedSize();
                            }

                            break;

                        case SqlType.Char:
                        case SqlType.Varchar:
                        case SqlType.NChar:
                        case SqlType.NVarchar:
                        case SqlType.NText:
                        case SqlType.Text:
                            // The declared length is used without a range check, e.g. nvarchar(50)
                            // gives DefinedSize 50. Text and ntext share this path and get a
                            // collation too.
                            f.DefinedSize = colDef.DataType.Parameters.Size;
                            if (colDef.Collation != null)
                            {
                                f.Collation = colDef.Collation;
                            }
                            else
                            {
                                f.Collation = m_DefaultCollation;
                            }
                            break;

                        case SqlType.Float:

                            // In SQL server FLOAT(n) can be real or FLOAT type depending on whether the
                            // number of bits used to store the mantissa - indicated by n == 1 to 24 for a 
                            // real and 25 to 53 for a float.
                            //
                            // Note that the binary size used to store the number when it is saved
                            // may be different, but in DalbeBex we're only interested in SQL Server's
                            // definition of the parameters, not its implementation.
                            //
                            // http://msdn.microsoft.com/en-us/library/ms173773(v=sql.100).aspx
                            {
                                // Mantissa bits from FLOAT(n): 1 to 24 turn the column into Real
                                // and rename it 'real', so FLOAT(10) returns SqlType.Real.
                                // Anything else, including 0, negatives and values over 53, keeps
                                // Float with its default size and precision.
                                int loax = colDef.DataType.Parameters.Size;
                                if (loax >= 1 && loax <= 24)
                                {
                                    er = SqlType.Real;
                                    f.TypeName = "real";
                                    f.DefinedSize = SqlType.Real.DefaultDefinedSize();
                                    f.Precision = SqlType.Real.DefaultPrecision();
                                }
                                else
                                {
                                    // Keep the default size of 53 precision for the float type.
                                    f.DefinedSize = SqlType.Float.DefaultDefinedSize();
                                    f.Precision = SqlType.Float.DefaultPrecision();
                                }
                                break;
                            }

                        // Every other type, including binary, varbinary and user-defined ones,
                        // takes the declared Size as DefinedSize with no range check, so
                        // binary(22) gives 22.
                        default:

                            // do we do danger checks or something? we basically don't know for sure - trust
                            // the parser and the input scripts? binary(22)? XML(WTF)?
                            f.DefinedSize = colDef.DataType.Parameters.Size;
                            break;
                    }
                }
            }

            // May differ from the lookup result, e.g. Varbinary for 'binary varying', Real for
            // FLOAT(10) or Other for sysname.
            return er;
        }
    }
}
