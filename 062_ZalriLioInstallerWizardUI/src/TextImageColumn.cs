/*
 * Grid column whose cells default to TextImageCell for text-image pairs.
 */
using System.Windows.Forms;

namespace ZalriLio.InstallerWizard.UI
{
    class TextImageColumn : DataGridViewColumn
    {
        public TextImageColumn()
            : base(new TextImageCell())
        {
            
        }
    }
}
