/*
 * Pairs an operation's result with an analytics dictionary so both travel together. The generic
 * Create infers T; the other Create builds a pair whose Result is null and typed as object.
 */
using System.Collections.Generic;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage
{
    public static class ResultWithFurData
    {
        public static ResultWithFurData<T> Create<T>(T result, Dictionary<string, object> furData)
        {
            return new ResultWithFurData<T>(result, furData);
        }

        public static ResultWithFurData<object> Create(Dictionary<string, object> furData)
        {
            return new ResultWithFurData<object>(null, furData);
        }
    }

    public class ResultWithFurData<T>
    {
        public ResultWithFurData(T result, Dictionary<string, object> furData)
        {
            Result = result;
            FurData = furData;
        }

        public T Result { get; }
        public Dictionary<string, object> FurData { get; }
    }
}
