#region

using System;
using System.ComponentModel;
using System.Windows.Input;
using ZalriLio.Installer.UI.Properties;
using ZalriLio.Installer.UI.Resources;
using ZalriLio.Installer.UI.Support;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  /// <summary>
  /// The details shown under a product in the picker: its description, a "More" link to its page,
  /// a note for upgrades and trials, and a download link for products that only advertise a
  /// separate installer.
  /// </summary>
  public class InstallDetailsViewModel : IInstallDetails {
    public InstallDetailsViewModel(string details, ICommand linkCommand, string updateDetails, Uri downloadUri = null) {
      Details = details;
      LinkCommand = linkCommand;
      UpdateDetails = updateDetails;
      if (downloadUri != null) {
        DownloadCommand = new OpenUriCommand(downloadUri);
        DownloadText = downloadUri.ToString();
      }
    }

    public string Details { get; }
    public bool LinkValid => LinkCommand != null;
    public string LinkText => UserFacingStrings.InstallDetails_More;
    public ICommand LinkCommand { get; }
    public string UpdateDetails { get; }
    public ICommand DownloadCommand { get; }
    public string DownloadText { get; }
    public bool ShowDownloadLink => DownloadCommand != null;

    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
