/*
 * Says when a component's action runs relative to product installs: before or after one product,
 * or before or after all of them.
 */
using System;

namespace ZalriLio.InstallerEngine.Evaluator
{
    [Serializable]
    public enum PositionOfExecution
    {
        BeforeApplicationToInstall,
        AfterApplicationToInstalll,
        AfterAllApplicationsInstalled,
        BeforeAnyApplicationsInstalled
    }
}
