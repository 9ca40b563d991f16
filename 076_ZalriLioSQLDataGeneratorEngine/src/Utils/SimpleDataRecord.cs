/*
 * A record whose field count is set by the names passed in; Values starts as an array of nulls of
 * the same length, which callers fill by index before the record is read.
 */
namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    class SimpleDataRecord : DataRecordBase
    {
        public SimpleDataRecord(string[] names) : base()
        {
            this.Names = names;
            this.Values = new object[names.Length];
        }

        #region Public Interface

        public object[] Values { get; }
        public string[] Names { get; }

        #endregion

        #region Overrides
        public override int FieldCount
        {
            get { return this.Values.Length; }
        }

        public override object GetValue(int i)
        {
            return this.Values[i];
        }

        public override string GetName(int i)
        {
            return this.Names[i];
        }
        #endregion
    }
}
