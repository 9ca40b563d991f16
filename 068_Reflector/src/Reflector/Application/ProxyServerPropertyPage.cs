/*
 * Shows a proxy settings page with three radio buttons and boxes for an address, a user and a
 * password, and stores them in one configuration section fetched from the configuration manager by
 * the TextAt179360Len16 name. The controls are built only in OnParentChanged, which then runs
 * Cancel to load the stored values into them and Commit to write them back. Commit clears the
 * section, rewrites only the entries the checked button needs and ends with Apply. Apply reads the
 * section again and passes the type, the address and the credentials (after Encryption.Decrypt) to
 * Web.Proxy. The constructor also calls Apply, so the stored settings reach Web.Proxy before any
 * page is shown.
 */
using System;
using System.Windows.Forms;

using App.Resources;

namespace Reflector.Application
{
    internal class ProxyServerPropertyPage : Control, IPropertyPage
    {
        /// <summary>
        /// Every read and write asks this manager for the TextAt179360Len16 entry again, so the
        /// section is fetched on each call and never cached here.
        /// </summary>
        private IConfigurationManager configurationManager;
        /// <summary>
        /// These buttons and text boxes stay null until OnParentChanged runs with a non-null
        /// parent, so Commit, Cancel and the handlers must not run before that.
        /// </summary>
        private RadioButton defaultProxyButton;
        private RadioButton customProxyButton;
        private RadioButton disableProxyButton;
        private TextBox addressTextBox;
        private TextBox userTextBox;
        private TextBox passwordTextBox;

        public ProxyServerPropertyPage(IConfigurationManager configurationManager)
        {
            this.TabStop = false;
            this.configurationManager = configurationManager;
            // Apply reads only the configuration and not the controls, so it can run here before
            // OnParentChanged has built them.
            this.Apply();
        }

        public string Title
        {
            get {
return (string)StringTable2.TextAt180046Len24();
            }
        }

        public void Commit()
        {
            IConfiguration configuration = this.configurationManager[(string)StringTable2.TextAt179360Len16()];

            // Clearing first means any entry not rewritten below is absent, so later reads fall
            // back to their defaults; for example, with the default button checked and no user
            // name, nothing is written and Apply still gets Text29232Len14 as the type because
            // that is its fallback.
            configuration.Clear();
            if(this.disableProxyButton.Checked)
            {
                configuration.SetProperty((string)StringTable2.ReadSegment10284x8(), (string)StringTable2.DisabledProxyType());
            }

            // The default type is stored explicitly only when a user name is present; otherwise
            // the empty section already gives the same value on read.
            if(this.defaultProxyButton.Checked && 
               this.userTextBox.Text != null && 
               this.userTextBox.Text.Length > 0)
            {
                configuration.SetProperty((string)StringTable2.ReadSegment10284x8(), (string)StringTable2.Text29232Len14());
            }

            if(this.customProxyButton.Checked)
            {
                configuration.SetProperty((string)StringTable2.ReadSegment10284x8(), (string)StringTable2.Text16280Len12());
                // The address is saved only for the custom choice; for the other two choices it is
                // dropped by the Clear above.
                configuration.SetProperty((string)StringTable2.ReadSegment38066x14(), this.addressTextBox.Text, string.Empty);
            }

            if(this.defaultProxyButton.Checked || this.customProxyButton.Checked)
            {
                // Credentials are kept only when the user box is non-empty, and the password is
                // stored with the user even if its box is empty; both go through
                // Encryption.Encrypt, matching the Decrypt calls in Cancel and Apply.
                if(this.userTextBox.Text != null && this.userTextBox.Text.Length > 0)
                {
                    configuration.SetProperty((string)StringTable2.TextAt22196Len8(), Encryption.Encrypt(this.userTextBox.Text), string.Empty);
                    configuration.SetProperty((string)StringTable2.TextAt50762Len16(), Encryption.Encrypt(this.passwordTextBox.Text), string.Empty);
                }
            }

            // Applying after the write makes the new settings reach Web.Proxy at once.
            this.Apply();
        }

        public void Cancel()
        {
            IConfiguration configuration = this.configurationManager[(string)StringTable2.TextAt179360Len16()];

            // The text boxes are filled before a button is checked. Setting Checked below raises
            // that button's CheckedChanged handler when the value changes, and the disable and
            // default handlers empty all three boxes when their button becomes checked.
            this.addressTextBox.Text = configuration.GetProperty((string)StringTable2.ReadSegment38066x14(), string.Empty);
            this.userTextBox.Text = Encryption.Decrypt(configuration.GetProperty((string)StringTable2.TextAt22196Len8(), string.Empty));
            this.passwordTextBox.Text = Encryption.Decrypt(configuration.GetProperty((string)StringTable2.TextAt50762Len16(), string.Empty));

            // A missing type entry reads as Text29232Len14 and so selects the default button; a
            // stored value matching none of the three leaves the buttons as they were.
            string type = configuration.GetProperty((string)StringTable2.ReadSegment10284x8(), (string)StringTable2.Text29232Len14());
            if(type == (string)StringTable2.Text29232Len14())
            {
                this.defaultProxyButton.Checked = true;
            }
            else if(type == (string)StringTable2.DisabledProxyType())
            {
                this.disableProxyButton.Checked = true;
            }
            else if(type == (string)StringTable2.Text16280Len12())
            {
                this.customProxyButton.Checked = true;
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            if(this.Parent != null)
            {
                Label addressLabel;
                Label userLabel;
                Label passwordLabel;

                // Each re-parenting rebuilds the page. Existing children are disposed from the
                // last index down, which keeps the remaining indexes valid if disposing removes a
                // control from the collection, and the collection is then cleared.
                for(int i = this.Controls.Count - 1; i >= 0; i--)
                {
                    this.Controls[i].Dispose();
                }
                this.Controls.Clear();
                // The layout is fixed in pixels: the buttons sit 24 apart from the top, then label
                // rows start at 76, 103 and 130, and each text box is placed 3 pixels above its
                // label's Y, for example at 73 for the address row.
                this.ClientSize = new System.Drawing.Size(256, 151);

                this.disableProxyButton = new RadioButton();
                this.disableProxyButton.FlatStyle = FlatStyle.System;
                this.disableProxyButton.TabStop = true;
                this.disableProxyButton.Text = (string)StringTable2.TextAt178342Len50();
                this.disableProxyButton.Location = new System.Drawing.Point(0, 0);
                this.disableProxyButton.Size = new System.Drawing.Size(240, 18);
                this.disableProxyButton.CheckedChanged += new EventHandler(this.DisableProxyButton_CheckedChanged);
                this.Controls.Add(this.disableProxyButton);

                this.defaultProxyButton = new RadioButton();
                this.defaultProxyButton.FlatStyle = FlatStyle.System;
                this.defaultProxyButton.TabStop = true;
                this.defaultProxyButton.Location = new System.Drawing.Point(0, 24);
                this.defaultProxyButton.Size = new System.Drawing.Size(240, 18);
                this.defaultProxyButton.Text = (string)StringTable2.TextAt177888Len72();
                this.defaultProxyButton.CheckedChanged += new EventHandler(this.DefaultProxyButton_CheckedChanged);
                this.Controls.Add(this.defaultProxyButton);

                this.customProxyButton = new RadioButton();
                this.customProxyButton.FlatStyle = FlatStyle.System;
                this.customProxyButton.TabStop = true;
                this.customProxyButton.Location = new System.Drawing.Point(0, 48);
                this.customProxyButton.Size = new System.Drawing.Size(240, 18);
                this.customProxyButton.Text = (string)StringTable2.TextAt176742Len54();
                this.customProxyButton.CheckedChanged += new EventHandler(this.CustomProxyButton_CheckedChanged);
                this.Controls.Add(this.customProxyButton);

                addressLabel = new Label();
                addressLabel.FlatStyle = FlatStyle.System;
                addressLabel.Text = (string)StringTable2.TextAt176126Len18();
                addressLabel.Location = new System.Drawing.Point(16, 76);
                addressLabel.Size = new System.Drawing.Size(50, 16);
                this.Controls.Add(addressLabel);

                this.addressTextBox = new TextBox();
                this.addressTextBox.Location = new System.Drawing.Point(72, addressLabel.Location.Y - 3);
                this.addressTextBox.Size = new System.Drawing.Size(184, 21);
                this.Controls.Add(this.addressTextBox);

                userLabel = new Label();
                userLabel.FlatStyle = FlatStyle.System;
                userLabel.Text = (string)StringTable2.TextAt175974Len12();
                userLabel.Location = new System.Drawing.Point(16, 103);
                userLabel.Size = new System.Drawing.Size(50, 16);
                this.Controls.Add(userLabel);

                this.userTextBox = new TextBox();
                this.userTextBox.Location = new System.Drawing.Point(72, userLabel.Location.Y - 3);
                this.userTextBox.Size = new System.Drawing.Size(184, 21);
                this.Controls.Add(this.userTextBox);

                passwordLabel = new Label();
                passwordLabel.FlatStyle = FlatStyle.System;
                passwordLabel.Text = (string)StringTable2.TextAt175750Len20();
                passwordLabel.Location = new System.Drawing.Point(16, 130);
                passwordLabel.Size = new System.Drawing.Size(50, 16);
                this.Controls.Add(passwordLabel);

                this.passwordTextBox = new TextBox();
                this.passwordTextBox.Location = new System.Drawing.Point(72, passwordLabel.Location.Y - 3);
                this.passwordTextBox.Size = new System.Drawing.Size(184, 21);
                this.passwordTextBox.PasswordChar = '*';
                this.Controls.Add(this.passwordTextBox);

                // Cancel loads the stored values into the new controls, then Commit writes them
                // back and calls Apply, so the section holds what the page shows; any box a
                // handler emptied during Cancel is written back as empty.
                this.Cancel();
                this.Commit();
            }

            base.OnParentChanged(e);
        }

        /// <summary>
        /// Runs on both check and uncheck, so it disables the three boxes either way; it empties
        /// them only when this button becomes checked.
        /// </summary>
        private void DisableProxyButton_CheckedChanged(object sender, EventArgs e)
        {
            this.addressTextBox.Enabled = false;
            this.addressTextBox.ReadOnly = false;
            this.userTextBox.Enabled = false;
            this.passwordTextBox.Enabled = false;

            if(this.disableProxyButton.Checked)
            {
                this.addressTextBox.Text = string.Empty;
                this.userTextBox.Text = string.Empty;
                this.passwordTextBox.Text = string.Empty;
            }
        }

        /// <summary>
        /// Like the disable handler: it disables the boxes on every change and empties them only
        /// when its own button becomes checked.
        /// </summary>
        private void DefaultProxyButton_CheckedChanged(object sender, EventArgs e)
        {
            this.addressTextBox.Enabled = false;
            this.userTextBox.Enabled = false;
            this.passwordTextBox.Enabled = false;

            if(this.defaultProxyButton.Checked)
            {
                this.addressTextBox.Text = string.Empty;
                this.userTextBox.Text = string.Empty;
                this.passwordTextBox.Text = string.Empty;
            }
        }

        /// <summary>
        /// Enables the boxes on any change without looking at Checked and leaves their text as it
        /// is, so switching to custom keeps whatever the boxes held.
        /// </summary>
        private void CustomProxyButton_CheckedChanged(object sender, EventArgs e)
        {
            this.addressTextBox.Enabled = true;
            this.addressTextBox.ReadOnly = false;
            this.userTextBox.Enabled = true;
            this.passwordTextBox.Enabled = true;
        }

        /// <summary>
        /// Uses the same keys and type fallback as Cancel, so the proxy set here matches what
        /// Cancel would show for the same stored section.
        /// </summary>
        private void Apply()
        {
            IConfiguration configuration = this.configurationManager[(string)StringTable2.TextAt179360Len16()];
            string type = configuration.GetProperty((string)StringTable2.ReadSegment10284x8(), (string)StringTable2.Text29232Len14());
            string address = configuration.GetProperty((string)StringTable2.ReadSegment38066x14(), string.Empty);
            string user = Encryption.Decrypt(configuration.GetProperty((string)StringTable2.TextAt22196Len8(), string.Empty));
            string password = Encryption.Decrypt(configuration.GetProperty((string)StringTable2.TextAt50762Len16(), string.Empty));

            Web.Proxy(type, address, user, password);
        }
    }
}
