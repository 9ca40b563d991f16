using System;
using System.Data;
using Xunit;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.DataCompare;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using NestedTable = ZalriLio.Oracle.Common.Datatypes.NestedTable;

namespace Backend.Tests.OracleSchema
{
    public class DatatypeTests
    {
        private static Datatype Build(string typeText, int? length = null, int? precision = null, int? scale = null, bool chars = false)
        {
            var builder = new DatatypeBuilder(OracleTypeParser.GetOracleType(typeText));
            if (length.HasValue) builder.SetDataLength(length.Value);
            if (precision.HasValue) builder.SetPrecision(precision.Value);
            if (scale.HasValue) builder.SetScale(scale.Value);
            builder.SetLengthInChars(chars);
            return builder.GetDatatype();
        }

        [Fact]
        public void ScriptsColumnDatatypesAsDdl()
        {
            Assert.Equal("VARCHAR2(10 CHAR)", DatatypeScripter.ScriptDatatype(Build("VARCHAR2", 10, chars: true)));
            Assert.Equal("CHAR", DatatypeScripter.ScriptDatatype(Build("char")));
            Assert.Equal("NUMBER(*,2)", DatatypeScripter.ScriptDatatype(Build("NUMBER", scale: 2)));
            Assert.Equal("NUMBER(9)", DatatypeScripter.ScriptDatatype(Build("NUMBER", precision: 9, scale: 0)));
            Assert.Equal("FLOAT", DatatypeScripter.ScriptDatatype(Build("FLOAT")));
            Assert.Equal("TIMESTAMP(3) WITH LOCAL TIME ZONE",
                DatatypeScripter.ScriptDatatype(Build("TIMESTAMP(6) WITH LOCAL TIME ZONE", scale: 3)));
            Assert.Equal("INTERVAL DAY(3) TO SECOND", DatatypeScripter.ScriptDatatype(Build("INTERVAL DAY(3) TO SECOND(6)", precision: 3)));
            Assert.Equal("UROWID", DatatypeScripter.ScriptDatatype(Build("UROWID")));

            var reference = new DatatypeBuilder("HR", "ADDRESS_T", ObjectCollectionType.None);
            reference.SetRef(true);
            Assert.Equal("REF hr.address_t", DatatypeScripter.ScriptDatatype(reference.GetDatatype()));
        }

        [Fact]
        public void ReadsDictionaryRowsIntoDatatypes()
        {
            var table = new DataTable();
            foreach (var name in new[] { "DATA_TYPE", "DATA_TYPE_OWNER", "REAL_TYPE", "DATA_TYPE_MOD", "CHAR_USED", "NESTED_TABLE_NAME", "NESTED_RETURN_TYPE", "VARRAY_COLUMN" })
                table.Columns.Add(name, typeof(string));
            foreach (var name in new[] { "DATA_LENGTH", "DATA_PRECISION", "DATA_SCALE" })
                table.Columns.Add(name, typeof(decimal));
            table.Rows.Add("NVARCHAR2", null, "Y", null, "C", null, null, "N", 20m, DBNull.Value, DBNull.Value);
            table.Rows.Add("PHONES_T", "HR", "Y", null, null, "PHONES_NT", "VALUE", "N", 16m, DBNull.Value, DBNull.Value);
            using (var reader = table.CreateDataReader())
            {
                reader.Read();
                var text = DatatypeBuilder.GetDatatype(reader, true);
                Assert.Equal("NVARCHAR2(20)", DatatypeScripter.ScriptDatatype(text));
                reader.Read();
                var nested = Assert.IsType<ZalriLio.Oracle.Common.Datatypes.NestedTable>(DatatypeBuilder.GetDatatype(reader, true));
                Assert.Equal("PHONES_NT", nested.NestedTableName);
                Assert.Equal("PHONES_T", nested.ToString());
            }
        }

        [Fact]
        public void DataCompareKeysAndComparableTypes()
        {
            // A column read without a datatype (the harmless mistake) and a LONG RAW column are left out.
            Assert.False(DataTypeSupportInfo.IsSupportedDatatype(new Column(null, "NO_TYPE", 1)));
            Assert.False(DataTypeSupportInfo.IsSupportedDatatype(new Column(null, "BYTES", 2) { Datatype = Build("LONG RAW") }));
            Assert.True(DataTypeSupportInfo.IsSupportedDatatype(new Column(null, "NAME", 3) { Datatype = Build("VARCHAR2", 30) }));
            Assert.False(DataTypeSupportInfo.DatatypeCanBeAComparisonKey(OracleType.Clob));
            Assert.True(DataTypeSupportInfo.DatatypeCanBeAComparisonKey(OracleType.Varchar2));
            Assert.True(Datatype.CanCompare(Build("VARCHAR2", 10), Build("CHAR", 5)));
            Assert.False(Datatype.CanCompare(Build("NUMBER"), Build("DATE")));
            // A narrower target of the same type is the case the synchronisation warns about.
            Assert.True(Datatype.AreSame(Build("VARCHAR2", 50), Build("VARCHAR2", 100)));
            Assert.False(Build("VARCHAR2", 50).HasGreaterOrEqualRangeThan(Build("VARCHAR2", 100)));
            Assert.False(Build("NUMBER", precision: 5, scale: 2).HasGreaterOrEqualRangeThan(Build("NUMBER", precision: 6, scale: 2)));
        }
    }
}
