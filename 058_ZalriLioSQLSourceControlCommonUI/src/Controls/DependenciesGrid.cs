using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    /// <summary>
    /// Display a list of dependencies in a data grid, with two columns: one each for icon and name.
    /// </summary>
    internal class DependenciesGrid : DataGridView
    {
        /// <summary>
        /// Wraps the id of one object that satisfies a dependency; there is one instance per grid
        /// row.
        /// </summary>
        private class Dependency
        {
            private readonly DatabaseObjectId m_SatisfyingObjectId;

            internal Dependency(DatabaseObjectId satisfyingObjectId)
            {
                m_SatisfyingObjectId = satisfyingObjectId;
            }

            internal DatabaseObjectId SatisfyingObjectId
            {
                get { return m_SatisfyingObjectId; }
            }
        }

        /// <summary>
        /// Starts empty, and no columns exist until the Dependencies setter runs, so the grid shows
        /// nothing before SetData.
        /// </summary>
        private IList<Dependency> m_Dependencies = new List<Dependency>();

        /// <summary>
        /// Constructor
        /// </summary>
        internal DependenciesGrid()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToOrderColumns = false;
            AllowUserToResizeColumns = false;
            AllowUserToResizeRows = false;
            AdvancedCellBorderStyle.Left = DataGridViewAdvancedCellBorderStyle.None;
            AdvancedCellBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.None;
            AdvancedCellBorderStyle.Top = DataGridViewAdvancedCellBorderStyle.None;
            AdvancedCellBorderStyle.Bottom = DataGridViewAdvancedCellBorderStyle.None;
            RowHeadersVisible = false;
            EditMode = DataGridViewEditMode.EditProgrammatically;
            BackgroundColor = Color.White;
            BorderStyle = BorderStyle.Fixed3D;
            // In virtual mode the grid stores no values. Every cell is requested through
            // CellValueNeeded, so rows must never outnumber Dependencies.
            VirtualMode = true;

            CellValueNeeded += TableCellValueNeeded;
        }

        /// <summary>
        /// Indicate data required for a requested cell
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> event </param>
        private void TableCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // RowIndex indexes straight into Dependencies. The setter keeps RowCount equal to the
            // list's count.
            DatabaseObjectId objectId = Dependencies[e.RowIndex].SatisfyingObjectId;

            // Column 0 is the image and column 1 the name, matching the order in which the
            // Dependencies setter adds the columns. Reordering those Add calls requires swapping
            // these cases.
            switch (e.ColumnIndex)
            {
                case 1:
                    e.Value = objectId.Name;
                    break;
                case 0:
                    e.Value = UiUtils.GetImageForPresentableObjectType(ObjectTypeUtils.ConvertObjectType(objectId.ObjectType));
                    break;
                default:
                    // Any column added beyond the two built in the setter needs its own case here.
                    throw new InvalidOperationException(String.Format("Unexpected column {0} requested", e.ColumnIndex));
            }
        }

        /// <summary>
        /// Set the data to display
        /// </summary>
        internal void SetData(IDependencies dependencies)
        {
            // ToList copies the current objects. Later changes to dependencies.SatisfyingObjects
            // are not shown until SetData is called again. An empty sequence gives an empty grid.
            var dependenciesList = dependencies.SatisfyingObjects.Select(objectId => new Dependency(objectId)).ToList();
            Dependencies = dependenciesList;
        }

        /// <summary>
        /// Object Ids to display
        /// </summary>
        private IList<Dependency> Dependencies
        {
            get { return m_Dependencies; }
            set
            {
                // The list is replaced before RowCount is set, because setting RowCount can raise
                // CellValueNeeded, which must read the new list. Columns are removed and rebuilt
                // on every assignment.
                m_Dependencies = value;

                //Clear down all existing columns
                ColumnCount = 0;

                // Image type column, centred with no header
                DataGridViewImageColumn imageColumn = new DataGridViewImageColumn
                {
                    DefaultCellStyle = {Alignment = DataGridViewContentAlignment.MiddleCenter},
                    Name = "",
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader
                };

                Columns.Add(imageColumn);

                // Text type column 
                DataGridViewTextBoxColumn textColumn = new DataGridViewTextBoxColumn
                {
                    Name = UiStrings.DependantsColumnHeader,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,                    
                };

                Columns.Add(textColumn);

                // table size
                RowCount = m_Dependencies.Count;

                // Forces a repaint so visible cells request their values again.
                Invalidate();
            }
        }

        // Prevents clicking in a cell by ignoring all attempts to select it;
        protected override void SetSelectedCellCore(int columnIndex, int rowIndex, bool selected)
        {
        }

        // Prevents clicking in a row by ignoring all attempts to select it;
        protected override void SetSelectedRowCore(int rowIndex, bool selected)
        {
        }
    }
}
