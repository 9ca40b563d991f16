/*
 * Marker attribute for fields only, carrying no data of its own.
 */
namespace DependencyTracker.Core
{
    using System;

    [AttributeUsage(AttributeTargets.Field)]
    internal class CopyExcludedAttribute : Attribute
    {
    }
}
