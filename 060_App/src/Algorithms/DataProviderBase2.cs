/*
 * Gives ITypedAccessor implementations a base in which every typed getter throws
 * NotSupportedException unless overridden and IsExcluded reports false for every owner, so a
 * subclass overrides only the getters it supports.
 */
using System;
using GraphAlgorithms;

namespace Algorithms
{
    internal abstract class DataProviderBase2 : ITypedAccessor
    {
        public virtual object GetValue(object owner)
        {
            throw new NotSupportedException();
        }

        public virtual int GetIntValue(object owner)
        {
            throw new NotSupportedException();
        }

        public virtual double GetDoubleValue(object owner)
        {
            throw new NotSupportedException();
        }

        public virtual bool GetBoolValue(object owner)
        {
            throw new NotSupportedException();
        }

        public virtual bool IsExcluded(object owner)
        {
            return false;
        }

        protected DataProviderBase2()
        {
        }
    }
}
