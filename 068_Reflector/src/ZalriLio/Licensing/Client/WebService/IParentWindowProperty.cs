/*
 * Accepts a parent window as a raw IntPtr handle; the property can be set but not read.
 */
using System;

namespace ZalriLio.Licensing.Client.WebService
{
    public interface IParentWindowProperty
    {
        IntPtr ParentWindow { set; }
    }
}
