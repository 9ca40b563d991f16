using ZalriLio.DalbeBex.Engine.Facts;

namespace ZalriLio.Compare.CommonUI.Shared
{
    /// <summary>
    /// A result and the usage facts gathered while making it; the non-generic Create is for an
    /// operation with no result.
    /// </summary>
    public static class ResultWithFurData
    {
        public static ResultWithFurData<object> Create(FurPayload furData)
        {
            return new ResultWithFurData<object>(null, furData);
        }
    }

    public class ResultWithFurData<T>
    {
        public ResultWithFurData(T result, FurPayload furData)
        {
            Result = result;
            FurData = furData;
        }

        public T Result { get; }
        public FurPayload FurData { get; }
    }
}
