/*
 * Declares an empty attribute that can be applied only to method parameters.
 */
using System;

namespace ZalriLio.Installer.UI.Support
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class CallerMemberNameAttribute : Attribute
    {
    }
}
