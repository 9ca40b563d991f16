using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.Filters;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;

namespace ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.SocEngine.Filtering
{
    /// <summary>
    /// The filter type of an Object Explorer selection (written from the callers: the filtering
    /// window shows it first): a selection of one object type that a rule can name.
    /// </summary>
    internal sealed class FilterTypeFactory : IFilterTypeFactory
    {
        public bool TryCreate(IList<ObjectType> objectTypes, out IFilterType filterType)
        {
            filterType = objectTypes.Distinct().Count() == 1
                ? FilterType.All.FirstOrDefault(t => t.ObjectType == ObjectTypeUtils.ConvertObjectType(objectTypes[0]))
                : null;
            return filterType != null;
        }
    }
}
