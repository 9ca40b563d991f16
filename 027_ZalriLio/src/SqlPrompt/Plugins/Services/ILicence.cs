/*
 * Licence state read through Enabled and Trial, plus an argument-less LicenseChanged event.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Plugins.Services
{
    public interface ILicence
    {
        event Action LicenseChanged;
        bool Enabled { get; }
        bool Trial { get; }
    }
}
