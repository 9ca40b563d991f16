/*
 * Supplies a System.Version through a single GetVersion call.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness
{
    public interface IVersionProvider
    {
        Version GetVersion();
    }
}
