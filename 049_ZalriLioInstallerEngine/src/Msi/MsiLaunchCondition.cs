/*
 * Immutable pair of an MSI condition expression and its describing text, set once in the
 * constructor and exposed read-only through IMsiLaunchCondition.
 */
using System;
using System.Xml.Serialization;
using ZalriLio.InstallerEngine.Interfaces;

namespace ZalriLio.InstallerEngine.Msi
{
    [Serializable]
    public sealed class MsiLaunchCondition : IMsiLaunchCondition
    {
        public MsiLaunchCondition(string condition, string description)
        {
            Condition = condition;
            Description = description;
        }

        public string Condition { get; }

        public string Description { get; }
    }
}
