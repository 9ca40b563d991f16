/*
 * Gives every IMutableStore accessor a do-nothing default: getters return null, 0, 0.0 or false,
 * and setters discard their input. A subclass overrides only what it serves, as the grid provider
 * in NodeGridFeature overrides GetValue alone.
 */
namespace Algorithms
{
    using GraphAlgorithms;

    internal abstract class DataProviderBase : IMutableStore
    {
        protected DataProviderBase()
        {
        }

        public virtual object GetValue(object dataHolder) => 
            null;

        public virtual int GetIntValue(object dataHolder) => 
            0;

        public virtual double GetDoubleValue(object dataHolder) => 
            0.0;

        public virtual bool GetBoolValue(object dataHolder) => 
            false;

        public virtual void SetObject(object dataHolder, object value)
        {
        }

        public virtual void SetInt(object dataHolder, int value)
        {
        }

        public virtual void SetDouble(object dataHolder, double value)
        {
        }

        public virtual void SetBool(object dataHolder, bool value)
        {
        }
    }
}
