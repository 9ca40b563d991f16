// Written for this build: the product identification form that AboutBox and SplashScreen build was
// not in the tree. It shows the product image, name, version and copyright; as an about box it
// also shows the edition and serial number and closes with OK, as a splash screen it has no frame.
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.UI
{
    internal sealed class SharedProductIDControl2 : Form
    {
        private readonly bool m_IsSplash;
        private readonly PictureBox m_ProductImage;
        private readonly Label m_Title;
        private readonly Label m_Copyright;
        private readonly Label m_Licence;
        private readonly Button m_Ok;
        private bool m_IsActivated;
        private string m_SerialNumber;
        private string m_Edition;

        public SharedProductIDControl2(Assembly assembly, Icon icon, Image productImage, bool isSplash)
            : this(GetTitle(assembly), GetCopyright(assembly), assembly == null ? null : assembly.GetName().Version,
                   icon, productImage, isSplash)
        {
        }

        public SharedProductIDControl2(string assemblyTitle, string assemblyCopyright, Version productVersion,
            Icon icon, Image productImage, bool isSplash)
        {
            m_IsSplash = isSplash;

            SuspendLayout();
            Text = assemblyTitle;
            if (icon != null)
            {
                Icon = icon;
            }
            BackColor = Color.White;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = !isSplash;
            ClientSize = new Size(420, isSplash ? 250 : 290);

            m_ProductImage = new PictureBox
            {
                Image = productImage,
                SizeMode = PictureBoxSizeMode.Zoom,
                Location = new Point(10, 10),
                Size = new Size(400, 140)
            };
            m_ProductImage.DoubleClick += ProductImage_DoubleClick;

            m_Title = new Label
            {
                Text = productVersion == null ? assemblyTitle : assemblyTitle + " " + productVersion,
                Font = new Font(Font, FontStyle.Bold),
                Location = new Point(10, 160),
                Size = new Size(400, 20)
            };
            m_Copyright = new Label
            {
                Text = assemblyCopyright,
                Location = new Point(10, 185),
                Size = new Size(400, 20)
            };
            m_Licence = new Label
            {
                Location = new Point(10, 210),
                Size = new Size(400, 36),
                Visible = !isSplash
            };
            Controls.Add(m_ProductImage);
            Controls.Add(m_Title);
            Controls.Add(m_Copyright);
            Controls.Add(m_Licence);

            if (isSplash)
            {
                FormBorderStyle = FormBorderStyle.None;
                StartPosition = FormStartPosition.CenterScreen;
            }
            else
            {
                FormBorderStyle = FormBorderStyle.FixedDialog;
                m_Ok = new Button
                {
                    Text = "OK",
                    DialogResult = DialogResult.OK,
                    Location = new Point(335, 255),
                    Size = new Size(75, 25)
                };
                Controls.Add(m_Ok);
                AcceptButton = m_Ok;
                CancelButton = m_Ok;
            }
            ResumeLayout(false);
        }

        public bool IsActivated
        {
            get { return m_IsActivated; }
            set { m_IsActivated = value; UpdateLicenceText(); }
        }

        public string SerialNumber
        {
            get { return m_SerialNumber; }
            set { m_SerialNumber = value; UpdateLicenceText(); }
        }

        public string Edition
        {
            get { return m_Edition; }
            set { m_Edition = value; UpdateLicenceText(); }
        }

        public AboutBox.EasterEgg EasterEgg { get; set; }

        /// <summary>
        /// Shows the splash without blocking and paints it at once, so it is seen while the caller
        /// goes on with its start-up work.
        /// </summary>
        public void ShowSplash()
        {
            Show();
            Refresh();
        }

        private void UpdateLicenceText()
        {
            var edition = String.IsNullOrEmpty(m_Edition) ? String.Empty : m_Edition;
            m_Licence.Text = m_IsActivated && !String.IsNullOrEmpty(m_SerialNumber)
                ? edition + Environment.NewLine + "Serial number: " + m_SerialNumber
                : edition;
        }

        private void ProductImage_DoubleClick(object sender, EventArgs e)
        {
            if (!m_IsSplash && EasterEgg != null)
            {
                EasterEgg();
            }
        }

        private static string GetTitle(Assembly assembly)
        {
            if (assembly == null)
            {
                return String.Empty;
            }
            var title = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute));
            return title != null && title.Title.Length > 0 ? title.Title : assembly.GetName().Name;
        }

        private static string GetCopyright(Assembly assembly)
        {
            if (assembly == null)
            {
                return String.Empty;
            }
            var copyright = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute));
            return copyright != null ? copyright.Copyright : String.Empty;
        }
    }
}
