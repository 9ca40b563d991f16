/*
 * Declares one Closed event with the plain EventHandler signature.
 */
using System;

namespace Reflector
{
    public interface ICloseable
    {
        event EventHandler Closed;
    }
}
