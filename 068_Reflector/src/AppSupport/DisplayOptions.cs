/*
 * Flags enum whose only defined member, Ordered, takes bit value 2.
 */
namespace AppSupport
{
    using System;

    [Flags]
    internal enum DisplayOptions
    {
        Ordered = 2
    }
}
