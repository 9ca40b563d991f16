namespace ZalriLio.Compare.CommonUI.Shared.Services.ApplicationSettings
{
    /// <summary>The transaction isolation level deployments run under, kept between sessions.</summary>
    public interface ITransactionSettingsService
    {
        string TransactionIsolationLevel { get; set; }
    }
}
