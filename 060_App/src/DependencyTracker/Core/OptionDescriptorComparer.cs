/*
 * Orders OptionDescriptor objects by MainType, then SubType, then Title, using culture-sensitive
 * string comparison, so options group by category.
 */
namespace DependencyTracker.Core
{
    using System;
    using System.Collections;

    internal class OptionDescriptorComparer : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            // Any argument that is not an OptionDescriptor makes the cast throw.
            OptionDescriptor first = (OptionDescriptor) x;
            OptionDescriptor second = (OptionDescriptor) y;
            int num = first.MainType.CompareTo(second.MainType);
            if (num != 0)
            {
                return num;
            }
            num = first.SubType.CompareTo(second.SubType);
            if (num != 0)
            {
                return num;
            }
            return first.Title.CompareTo(second.Title);
        }
    }
}
