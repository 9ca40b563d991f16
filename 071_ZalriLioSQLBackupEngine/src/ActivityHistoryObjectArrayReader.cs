/*
 * Adapts an object array to the ActivityHistoryReader interface through ObjectArrayReader;
 * EmptyDataReader passes a null array.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public class ActivityHistoryObjectArrayReader : ActivityHistoryReader
    {
        public ActivityHistoryObjectArrayReader(object[] array) : base(new ObjectArrayReader(array)) 
        {}
    }
    
    public class EmptyDataReader : ActivityHistoryObjectArrayReader
    {
        public EmptyDataReader() : base(null)
        {}
    }
}
