using System.Collections.Generic;
using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.Filters
{
    /// <summary>
    /// Finds the filter type for the object types an Object Explorer selection holds (written from
    /// the callers); false when those object types have no filter type of their own.
    /// </summary>
    public interface IFilterTypeFactory
    {
        bool TryCreate(IList<ObjectType> objectTypes, out IFilterType filterType);
    }
}
