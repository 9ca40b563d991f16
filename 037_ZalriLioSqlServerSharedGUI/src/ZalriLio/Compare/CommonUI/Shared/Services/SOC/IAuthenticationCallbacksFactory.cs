using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.SqlSourceControl.Client;

namespace ZalriLio.Compare.CommonUI.Shared.Services.SOC
{
    /// <summary>The callbacks that ask for a repository's credentials when one side of a comparison is read from source control.</summary>
    public interface IAuthenticationCallbacksFactory
    {
        IAuthenticationCallbacks GetCallbacks(DataSourceSide dataSourceNumber);
    }
}
