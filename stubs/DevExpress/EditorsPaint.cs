// Stands in for the outside Windows Forms control suite (its editor view-info and painter part):
// lets code measure and draw a text, check box or hyperlink cell with plain GDI+ and ControlPaint.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Controls
{
    public enum CheckStyles { Standard, Radio, UserDefined, Undefined }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>What an editor shows in a rectangle: value, bounds and appearance.</summary>
    public class BaseEditViewInfo
    {
        public BaseEditViewInfo(RepositoryItem item) { Item = item; PaintAppearance = new AppearanceObject(item.Appearance); MousePosition = new Point(-10000, -10000); }
        public RepositoryItem Item { get; private set; }
        public object EditValue { get; set; }
        public Rectangle Bounds { get; set; }
        public Point MousePosition { get; set; }
        public AppearanceObject PaintAppearance { get; private set; }
        public virtual string DisplayText { get { return Item.GetDisplayText(EditValue); } }
        public virtual void CalcViewInfo(Graphics g) { }
        public virtual Size CalcBestFit(Graphics g)
        {
            var s = g.MeasureString(DisplayText ?? "", PaintAppearance.Font);
            return new Size((int)Math.Ceiling(s.Width) + 4, (int)Math.Ceiling(s.Height) + 2);
        }
    }

    public class TextEditViewInfo : BaseEditViewInfo
    {
        public TextEditViewInfo(RepositoryItem item) : base(item) { }
    }

    public class HyperLinkEditViewInfo : TextEditViewInfo
    {
        public HyperLinkEditViewInfo(RepositoryItem item) : base(item) { }
    }

    public class CheckObjectInfoArgs : ObjectInfoArgs
    {
        public CheckStyles CheckStyle { get; set; }
        public CheckState CheckState { get; set; }
    }

    public class CheckEditViewInfo : BaseEditViewInfo
    {
        public CheckEditViewInfo(RepositoryItem item) : base(item) { CheckInfo = new CheckObjectInfoArgs(); }
        public CheckObjectInfoArgs CheckInfo { get; private set; }
        public override void CalcViewInfo(Graphics g)
        {
            var item = Item as RepositoryItemCheckEdit;
            var v = EditValue;
            CheckInfo.CheckState = v is CheckState ? (CheckState)v : item != null && item.IsChecked(v) ? CheckState.Checked : item != null && item.AllowGrayed && Equals(v, item.ValueGrayed) ? CheckState.Indeterminate : CheckState.Unchecked;
            var s = CalcBestFit(g);
            CheckInfo.Bounds = new Rectangle(Bounds.X + (Bounds.Width - s.Width) / 2, Bounds.Y + (Bounds.Height - s.Height) / 2, s.Width, s.Height);
            if (CheckInfo.Bounds.Contains(MousePosition) && CheckInfo.State == ObjectState.Normal) CheckInfo.State = ObjectState.Hot;
        }
        public override Size CalcBestFit(Graphics g) { return new Size(14, 14); }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class ControlGraphicsInfoArgs
    {
        public ControlGraphicsInfoArgs(BaseEditViewInfo viewInfo, GraphicsCache cache, Rectangle bounds) { ViewInfo = viewInfo; Cache = cache; Bounds = bounds; }
        public BaseEditViewInfo ViewInfo { get; private set; }
        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; private set; }
    }

    public class BaseEditPainter
    {
        public virtual void Draw(ControlGraphicsInfoArgs info)
        {
            var vi = info.ViewInfo;
            vi.PaintAppearance.DrawString(info.Cache, vi.DisplayText, vi.Bounds);
        }
    }

    public class TextEditPainter : BaseEditPainter { }

    public class HyperLinkEditPainter : TextEditPainter
    {
        public override void Draw(ControlGraphicsInfoArgs info)
        {
            var vi = info.ViewInfo;
            using (var f = new Font(vi.PaintAppearance.Font, FontStyle.Underline))
            using (var b = new SolidBrush(vi.PaintAppearance.Options.UseForeColor ? vi.PaintAppearance.ForeColor : Color.Blue))
                info.Graphics.DrawString(vi.DisplayText ?? "", f, b, vi.Bounds, vi.PaintAppearance.GetStringFormat());
        }
    }

    public class CheckEditPainter : BaseEditPainter
    {
        public override void Draw(ControlGraphicsInfoArgs info)
        {
            var vi = (CheckEditViewInfo)info.ViewInfo;
            var c = vi.CheckInfo;
            var state = c.CheckState == CheckState.Checked ? ButtonState.Checked : c.CheckState == CheckState.Indeterminate ? ButtonState.Checked | ButtonState.Inactive : ButtonState.Normal;
            if ((c.State & ObjectState.Disabled) != 0) state |= ButtonState.Inactive;
            if (c.CheckState == CheckState.Indeterminate) ControlPaint.DrawMixedCheckBox(info.Graphics, c.Bounds, state);
            else ControlPaint.DrawCheckBox(info.Graphics, c.Bounds, state | ButtonState.Flat);
        }
    }

    /// <summary>Paints the filter button of a grid column header.</summary>
    public class GridFilterButtonPainter : ObjectPainter { }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemHyperLinkEdit : RepositoryItemButtonEdit
    {
        public override ViewInfo.BaseEditViewInfo CreateViewInfo() { return new HyperLinkEditViewInfo(this); }
        public override BaseEditPainter CreatePainter() { return new HyperLinkEditPainter(); }
    }
}
