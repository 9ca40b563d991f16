/*
 * Supplies a System.Version through one method.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness {
    public interface IVersionProvider {
        Version GetVersion();
    }
}
