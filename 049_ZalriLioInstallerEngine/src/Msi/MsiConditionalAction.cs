/*
 * Holds an action name and its condition, read once from fields 0 and 1 of the record passed in,
 * as two read-only strings.
 */
using System;
using Microsoft.Deployment.WindowsInstaller;
using ZalriLio.InstallerEngine.Interfaces;

namespace ZalriLio.InstallerEngine.Msi;

[Serializable]
public class MsiConditionalAction : IMsiConditionalAction
{
    public string ActionName { get; }

    public string Condition { get; }

    public MsiConditionalAction(Record installExecuteSequenceTableRecord)
    {
        ActionName = RecordExtension.GetStringById(installExecuteSequenceTableRecord, 0);
        Condition = RecordExtension.GetStringById(installExecuteSequenceTableRecord, 1);
    }
}
