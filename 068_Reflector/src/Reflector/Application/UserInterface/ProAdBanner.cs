/*
 * Shows a strip docked to the bottom, with an icon, two lines of text and a button that raises
 * Clicked. Whether it starts visible depends on a per-user registry value under a key named by
 * ProductInfo.GetProductName(). Close writes that value so the strip stays hidden in later
 * sessions.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using AppSupport;

namespace Reflector.Application.UserInterface {
  class ProAdBanner : Control {
    public ProAdBanner() {
      BackColor = Color.Khaki;
      Dock = DockStyle.Bottom;
      Size = new Size(400, 40);

      Label icon = new Label();
      icon.Location = new Point(8, 8);
      icon.Size = new Size(24, 24);
      icon.AutoSize = false;
      // The icon is read from an embedded resource in the assembly that contains ImageResource.
      icon.Image = new Bitmap(typeof(ImageResource).Assembly.GetManifestResourceStream("Reflector.Addin.Resources.Info24.png"));

      Label textLabel = new Label();
      textLabel.Location = new Point(40, 4);
      textLabel.Text = "Get more Reflector with the ZalriLio Reflector Pro Bundle!\r\nReflector for Visual Studio, User Reports, and more...";
      textLabel.Size = new Size(240, 50);
      textLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

      Button button = new Button();
      button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      // Placed against the initial 400-pixel width (x = 276); the right anchor keeps it at the
      // right edge on resize.
      button.Location = new Point(Width - 124, 4);
      button.Size = new Size(120, 32);
      button.Text = "Learn More...";
      button.FlatStyle = FlatStyle.System;
      button.Click += new System.EventHandler(OnClicked);

      Controls.Add(icon);
      Controls.Add(button);
      Controls.Add(textLabel);

      object value = null;
      try {
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ProductInfo.GetProductName())) {
          value = key.GetValue(c_RegistryBannerClosed);
        }
      } catch (System.UnauthorizedAccessException) {
      }
      // Hidden only when the stored value is the int 2. A missing value or any other value or type
      // leaves the banner visible.
      this.Visible = !(value != null && value is int && ((int)value) == c_BannerValue);
    }

    const string c_RegistryBannerClosed = "ProBannerClosed";
    const int c_BannerValue = 2;

    /// <summary>
    /// Unlike the constructor, registry exceptions here are not caught and reach the caller.
    /// </summary>
    public void Close() {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ProductInfo.GetProductName())) {
        key.SetValue(c_RegistryBannerClosed, c_BannerValue);
      }
      this.Visible = false;
    }

    private void OnClicked(object sender, System.EventArgs e) {
      InvokeClicked(System.EventArgs.Empty);
    }

    public event System.EventHandler Clicked;

    private void InvokeClicked(System.EventArgs e) {
      // Copying the delegate first means a handler removed between the null check and the call
      // cannot cause a null invocation.
      System.EventHandler handler = Clicked;
      if (handler != null) handler(this, e);
    }
  }
}
