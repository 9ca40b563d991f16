/*
 * Exposes a settable binding key, whose member is marked ComparisonType.None.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    public interface IBindableItem
    {
        [Comparison(ComparisonType.None)]
        object BindingKey { get; set; }
    }
}
