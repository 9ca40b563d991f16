/*
 * Pairs a MenuChanged event with an OnMenuChanged method that takes no arguments.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.Options {
    public interface IMenuChangeController {
        event EventHandler MenuChanged;
        void OnMenuChanged();
    }
}
