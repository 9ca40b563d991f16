using System.Collections.Generic;

namespace ZalriLio.Compare.CommonUI.Shared.Model.Options
{
    /// <summary>
    /// Reads and writes a project's comparison options as the options screen shows them, and the
    /// user's own defaults.
    /// </summary>
    public interface IOptionsService
    {
        /// <summary>firstTime: the user's defaults rather than the project's options.</summary>
        UiOptions LoadFromProject(IProject project, bool firstTime);

        void SaveToProject(IProject project, UiOptions options);

        UiOptions GetZalrilioDefaultOptions();

        UiOptions GetMyDefaults();

        void SaveMyDefaults(IEnumerable<UiOption> options);
    }
}
