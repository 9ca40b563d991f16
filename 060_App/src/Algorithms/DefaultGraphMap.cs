/*
 * Provides a property store that does nothing: every setter discards its value and every getter
 * returns the type's default (null, false, 0.0 or 0). A subclass overrides only the accessors it
 * needs, as GraphAnalysis.UnitWeights does with GetIntValue.
 */
namespace Algorithms
{
    using GraphAlgorithms;

    internal abstract class DefaultGraphMap : IMutablePropertyStore
    {
        protected DefaultGraphMap()
        {
        }

        public virtual void SetObject(object key, object value)
        {
        }

        public virtual object GetValue(object key)
        {
            return null;
        }

        public virtual void SetBool(object key, bool value)
        {
        }

        public virtual bool GetBoolValue(object key)
        {
            return false;
        }

        public virtual void SetDouble(object key, double value)
        {
        }

        public virtual double GetDoubleValue(object key)
        {
            return 0.0;
        }

        public virtual void SetInt(object key, int value)
        {
        }

        public virtual int GetIntValue(object key)
        {
            return 0;
        }
    }
}
