/*
 * Supplies a DateTime through an interface so the time source can be swapped.
 */
using System;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators {
    public interface IDateTimeProvider {
        DateTime DateTime { get; }
    }
}
