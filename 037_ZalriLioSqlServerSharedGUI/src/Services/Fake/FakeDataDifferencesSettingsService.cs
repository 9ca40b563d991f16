/*
 * Holds the data-differences settings as in-memory flags, with Find and identical columns both
 * starting out shown.
 */
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;

namespace ZalriLio.SqlServer.SharedGUI.Services.Fake
{
    public class FakeDataDifferencesSettingsService : IDataDifferencesSettingsService
    {
        public bool ShowFind { get; set; } = true;
        public bool ShowIdenticalColumns { get; set; } = true;
    }
}
