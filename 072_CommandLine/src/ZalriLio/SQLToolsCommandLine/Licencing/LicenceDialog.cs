using System;
using System.Windows.Forms;

namespace ZalriLio.SQLToolsCommandLine.Licencing
{
    /// <summary>
    /// The products whose command lines share the licence dialog.
    /// </summary>
    public enum ProductID
    {
        DalbeBex,
        DataCompare
    }

    /// <summary>
    /// A licensed product: its name, id and major.minor version, and the name its licence is kept under.
    /// </summary>
    public sealed class Product
    {
        public Product(string name, ProductID id, int majorVersion, int minorVersion, string licenceName)
        {
            Name = name;
            ID = id;
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
            LicenceName = licenceName;
        }

        public string Name { get; }
        public ProductID ID { get; }
        public int MajorVersion { get; }
        public int MinorVersion { get; }
        public string LicenceName { get; }
    }

    /// <summary>
    /// The licence dialog of a command-line tool; each tool gives its product, icon and texts
    /// (Title, Welcome, Activate, ReActivate).
    /// </summary>
    public abstract class LicenceDialog : Form
    {
        public Product Product { get; protected set; }

        protected abstract string GetTextItem(string name);

        protected override void OnLoad(EventArgs e)
        {
            Text = GetTextItem("Title");
            base.OnLoad(e);
        }
    }
}
