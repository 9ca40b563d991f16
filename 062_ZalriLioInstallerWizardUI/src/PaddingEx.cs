using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.InstallerWizard.UI
{
    /// <summary>
    /// A Padding that can be taken off a rectangle and added to a size with plain operators, as
    /// PaddingUtils does: a rectangle loses the padding on each side (no clamping), a size grows by
    /// the padding's width and height.
    /// </summary>
    public struct PaddingEx
    {
        private readonly Padding m_Padding;

        public PaddingEx(int left, int top, int right, int bottom)
        {
            m_Padding = new Padding(left, top, right, bottom);
        }

        public PaddingEx(Padding padding)
        {
            m_Padding = padding;
        }

        public static Rectangle operator -(Rectangle rect, PaddingEx padding)
        {
            return PaddingUtils.SubtractPadding(rect, padding.m_Padding);
        }

        public static Size operator +(Size size, PaddingEx padding)
        {
            return PaddingUtils.AddPadding(size, padding.m_Padding);
        }
    }
}
