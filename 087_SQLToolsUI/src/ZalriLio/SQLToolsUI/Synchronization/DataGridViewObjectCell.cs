using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SqlServer.SharedGUI.Forms.ParserMessages;
using ObjectTypeHelper = ZalriLio.SQLToolsUI.Common.ObjectTypeHelper;

namespace ZalriLio.SQLToolsUI.Synchronization
{
	/// <summary>
	/// DataGridViewObjectCell
	/// </summary>
	/// <remarks>DataGridViewCell type object optimised for object selection grid</remarks>
	public sealed class DataGridViewObjectCell : VistaCompatiableTransparentDataGridViewImageCell
    {
        /// <summary>
        /// Initializes a new instance of the DataGridViewObjectCell class
        /// Sets the cell style for text alignment and padding to create a small indent 
        /// </summary>
        public DataGridViewObjectCell()
            : base()
        {
            var cellStyle = new DataGridViewCellStyle();
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellStyle.Padding = new Padding(3, 0, 0, 0);
            // The 3-pixel left padding indents the icon; Paint uses this padding to place the text
            // after it.
            Style = cellStyle;
        }

        /// <summary>
        /// Gets a value indicating whether the cell contents can be edited.
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                // never editable
                return true;
            }
        }

        /// <summary>
        /// Determines the type of values the cell accepts.
        /// </summary>
		public override Type ValueType
        {
            get
            {
            	var valueType = base.ValueType;
                // Falls back to the database-object type when no type is set, matching the casts
                // in formatting and painting.
                return valueType ?? typeof(IDatabaseObject);
            }
        }

        /// <summary>
        /// GetClipboardContent
        /// </summary>
		/// <param name="rowIndex">rowIndex</param>
		/// <param name="firstCell">firstCell</param>
		/// <param name="lastCell">lastCell</param>
		/// <param name="inFirstRow">inFirstRow</param>
		/// <param name="inLastRow">inLastRow</param>
		/// <param name="format">format</param>
        /// <returns>object</returns>
        protected override object GetClipboardContent(
            int rowIndex,
            bool firstCell,
            bool lastCell,
            bool inFirstRow,
            bool inLastRow,
            string format)
        {
            //we want to return formatted string rather than general object string
            //(passed in as formattedValue)
            //so do our own generation rather than calling on base
            return Value + (lastCell ? "\r\n" : "\t");
        }

        /// <summary>
        /// GetFormattedValue
        /// </summary>
		/// <param name="value">value</param>
		/// <param name="rowIndex">rowIndex</param>
		/// <param name="cellStyle">cellStyle</param>
		/// <param name="valueTypeConverter">valueTypeConverter</param>
		/// <param name="formattedValueTypeConverter">formattedValueTypeConverter</param>
		/// <param name="context">context</param>
        /// <returns>object</returns>
        protected override object GetFormattedValue(
            object value,
            int rowIndex,
            ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter,
            TypeConverter formattedValueTypeConverter,
            DataGridViewDataErrorContexts context)
        {
			// The formatted value is the icon, not text; a value that is not an IDatabaseObject
			// throws here.
			var objType = ((IDatabaseObject)value).ObjectType;
			// A disabled grid gets the grayscale icon, so the cell looks disabled as well.
			return DataGridView.Enabled ? ObjectTypeHelper.GetImageForObjectType(objType) : ObjectTypeHelper.GetGrayScaleImageForObjectType(objType);
        }

        /// <summary>
        /// GetPreferredSize
        /// </summary>
		/// <param name="graphics">graphics</param>
		/// <param name="cellStyle">cellStyle</param>
		/// <param name="rowIndex">rowIndex</param>
		/// <param name="constraintSize">constraintSize</param>
        /// <returns>Size</returns>
        protected override Size GetPreferredSize(
            Graphics graphics,
            DataGridViewCellStyle cellStyle,
            int rowIndex,
            Size constraintSize)
        {
            // Below zero this is a shared cell with no value, so only the base image size can be
            // measured.
            if (RowIndex < 0)
            {
                //no value/datagridview available yet
                return base.GetPreferredSize(
                    graphics,
                    cellStyle,
                    rowIndex,
                    constraintSize);
            }

            // The width is the image plus the measured name plus a 10-pixel gap, so a 16-pixel
            // icon and a 120-pixel name give 146; the heights are added as well.
            var textSize = graphics.MeasureString(((IDatabaseObject)Value).FullyQualifiedName, DataGridView.Font).ToSize();
			var size = base.GetPreferredSize(
				graphics,
				cellStyle,
				rowIndex,
				constraintSize) + textSize;
            // Add a bit of gap between text values
            size.Width += 10;
            return size;
        }

		/// <summary>
		/// Paint
		/// </summary>
		/// <param name="graphics">graphics</param>
		/// <param name="clipBounds">clipBounds</param>
		/// <param name="cellBounds">cellBounds</param>
		/// <param name="rowIndex">rowIndex</param>
		/// <param name="cellState">cellState</param>
		/// <param name="value">value</param>
		/// <param name="formattedValue">formattedValue</param>
		/// <param name="errorText">errorText</param>
		/// <param name="cellStyle">cellStyle</param>
		/// <param name="advancedBorderStyle">advancedBorderStyle</param>
		/// <param name="paintParts">paintParts</param>
        protected override void Paint(
            Graphics graphics,
            Rectangle clipBounds,
            Rectangle cellBounds,
            int rowIndex,
            DataGridViewElementStates cellState,
            object value,
            object formattedValue,
            string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            // The base draws the background and icon first; the name is then drawn on top of them.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            // as image should have been sized for content, we can add text now
            if ((paintParts & DataGridViewPaintParts.ContentForeground) != 0)
            {
                // The text starts after the padding, the icon width and 4 pixels, at a fixed 6
                // pixels down, which assumes the formatted value is the Bitmap from
                // GetFormattedValue.
                using (var brush = new SolidBrush(cellStyle.ForeColor))
                {
                    graphics.DrawString(((IDatabaseObject)value).FullyQualifiedName, cellStyle.Font, brush,
                        cellBounds.X + cellStyle.Padding.Left + ((Bitmap)formattedValue).Width + 4, cellBounds.Y + 6);
                }
            }
        }
    }
}
