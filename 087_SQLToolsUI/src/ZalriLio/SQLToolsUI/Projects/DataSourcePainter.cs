using System;
using System.Drawing;
using ZalriLio.Shared.Utils;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.Projects;

namespace ZalriLio.SQLToolsUI.Projects
{
    #region DataSourcePainter

    public abstract class DataSourcePainter : DisposableBase
    {
        // static method for helping locate the right image given the project's notion of which db is a target
        public static Image ImageForProject(IProject project, DataSourceImageStyle size, bool isRight)
        {
            // The right-hand side uses painter 2, the left painter 1.
            DataSourcePainter painter = isRight ? project.PainterForDataSource2 : project.PainterForDataSource1;
            // The usual direction makes the right side the target; From2To1 swaps roles. The Right
            // flag always marks the right-hand image. Here the source is active (TypeLeft's bit), the
            // target inactive, and TypeInactiveRight's bit is the Right flag.
            if (project.Direction != UISyncDirection.From2To1)
            {
                return painter.Image(size | (isRight ? DataSourceImageStyle.TypeInactiveLeft | DataSourceImageStyle.TypeInactiveRight : DataSourceImageStyle.TypeLeft));
            }
            else
            {
                return painter.Image(size | (isRight ? DataSourceImageStyle.TypeLeft | DataSourceImageStyle.TypeInactiveRight : DataSourceImageStyle.TypeInactiveLeft));
            }
        }

        #region Abstract sections

        public abstract Image Image(DataSourceImageStyle style);

        public abstract string ServerText { get; }
        public abstract string DataSourceText { get; }
        public abstract string ServerTextAsSearchString { get; }
        public abstract string DatabaseText { get; }
        public abstract string DatabaseTextAsSearchString { get; }
        public abstract string TargetText { get; }
        public abstract string SourceText { get; }
        public abstract string TargetHelpText { get; }
        public abstract bool IsValid { get; }
        #endregion

        #region Non-abstract virtual sections

        public virtual string ServerToolTipText
        {
            get { return ServerText; }
        }

        public virtual string DatabaseToolTipText
        {
            get { return DatabaseText; }
        }

        public virtual string SummaryText
        {
            get { return DatabaseText; }
        }

        public virtual string Description(Database db)
        {
            return String.Format("{0}.{1}", db.ConnectionProperties.ServerName, db.ConnectionProperties.DatabaseName);
        }

        // Would like to replace this usage of StringFormat with something better, but it's all through the UI,
        // all doing string collation, so it's deep and nasty usage

        // describe the server in a format to make it right-aligned.
        public virtual StringFormat FormatForServerLine
        {
            get
            {
                // A new StringFormat per call, since callers change its alignment.
                StringFormat format = new StringFormat();
                // deliberate far here to create the right formatting
                format.Alignment = StringAlignment.Far;
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.FormatFlags |= StringFormatFlags.NoWrap;
                return format;
            }
        }

        // return a stringformat formatted for the database name line
        public virtual StringFormat FormatForDatabaseLine
        {
            get
            {
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Far;
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.FormatFlags |= StringFormatFlags.NoWrap;
                return format;
            }
        }

        public virtual Color ServerColor
        {
            get { return Color.Empty; }
        }

        public virtual Color DatabaseColor
        {
            get { return Color.Empty; }
        }

        /// <summary>
        /// Draws the server on the upper line and the database in bold on the lower line in one
        /// rectangle; the trailing "\n " and leading "\n" place each string on its own line.
        /// </summary>
        public virtual void PaintSourceDescription(Graphics g, Rectangle bounds, Brush brush, float fontSize, bool isRight, IProject proj)
        {
            Font otherFontStyle = new Font("Tahoma", fontSize);
            Font fontStyle = new Font("Tahoma", fontSize, FontStyle.Bold);
            Rectangle textBounds = bounds;
            // 38 pixels are kept clear for the 24-pixel icon with padding: on the right of
            // left-side text, on the left of right-side text.
            if (!isRight)
            {
                textBounds.Width -= 38;
            }
            else
            {
                textBounds.X += 38;
                textBounds.Width -= 38;
            }

            StringFormat serverFormat = FormatForServerLine;
            Brush serverBrush = null;
            // Color.Empty means no override, so the caller's brush is used; only brushes created
            // here are disposed.
            if (ServerColor != Color.Empty)
            {
                serverBrush = new SolidBrush(ServerColor);
            }

            try
            {
                // Right-hand descriptions align toward the icon on their left, left-hand ones
                // toward the icon on their right.
                serverFormat.Alignment = isRight ? StringAlignment.Near : StringAlignment.Far;
                g.DrawString((ServerText + "\n "), otherFontStyle, serverBrush ?? brush, textBounds, serverFormat);
            }
            finally
            {
                if (serverBrush != null)
                {
                    serverBrush.Dispose();
                }
                serverFormat.Dispose();
                otherFontStyle.Dispose();
            }

            StringFormat databaseFormat = FormatForDatabaseLine;
            Brush databaseBrush = null;
            if (DatabaseColor != Color.Empty)
            {
                databaseBrush = new SolidBrush(DatabaseColor);
            }

            try
            {
                databaseFormat.Alignment = isRight ? StringAlignment.Near : StringAlignment.Far;
                g.DrawString("\n" + DatabaseText, fontStyle, databaseBrush ?? brush, textBounds, databaseFormat);
            }
            finally
            {
                if (databaseBrush != null)
                {
                    databaseBrush.Dispose();
                }
                databaseFormat.Dispose();
                fontStyle.Dispose();
            }

            // if they supplied a project, paint the appropriate db icon
            if (proj != null)
            {
                Image im = DataSourcePainter.ImageForProject(proj, DataSourceImageStyle.Size24, isRight);
                // paint it next to the other text with a small amount of padding
                Rectangle bounds2 = new Rectangle();
                if (!isRight)
                {
                    // On the left side the icon starts where the shortened text area ends.
                    bounds2.X = textBounds.Right;
                    bounds2.Width = im.Width;
                }
                else
                {
                    // On the right side the icon sits 12 pixels in from the left edge, inside the
                    // 38-pixel gap.
                    bounds2.X = bounds.Left + 12;
                    bounds2.Width = im.Width;
                }
                // Vertically centred; e.g. a 60-pixel area and a 24-pixel image give a 18-pixel
                // offset.
                bounds2.Y = textBounds.Y + (textBounds.Height - im.Height) / 2;
                bounds2.Height = im.Height;

                g.DrawImage(im, bounds2, 0, 0, im.Width, im.Height, GraphicsUnit.Pixel);
            }
        }

        #endregion
    }

    #endregion
}
