using ZalriLio.LogRescue.Grid;
using System.Drawing;
using System;
using ZalriLio.LogRescue.Engine;

using ZalriLio.Windows.Forms;

namespace ZalriLio.LogRescue.UI
{
	// ------------------------------------------ TransactionCellRenderer -------------------------------
	/// <summary>
	/// Renders a cell
	/// </summary>
	internal abstract class TransactionCellRenderer : DefaultGridCellRenderer
	{
		protected abstract String GetRenderableValue(LogEntryExtract lex);

		public override void RenderCell(ZalriLio.LogRescue.Grid.LightweightGrid grid, ZalriLio.LogRescue.Grid.RowInfo rowInfo, Graphics g, Rectangle bounds, bool highlightSelection, ZalriLio.LogRescue.Grid.GetCellEventArgs cellEvent, ZalriLio.LogRescue.Grid.GetCellInfoEventArgs cellInfoEvent)
		{
			LogEntryExtract lex = (cellEvent.Value as LogEntryExtract);
			bool isZalriLioTransaction = (lex != null) && (lex.ZalriLioTransaction);
			// Rows alternate even and odd colours, with a separate pair of colours for ZalriLio
			// transactions. A null extract gets the ordinary colours.
			this.Background = (((cellInfoEvent.Row % 2) == 0)
				? isZalriLioTransaction ? RowColors.ZalriLioTransactionBackground : RowColors.EvenBackground
				: isZalriLioTransaction ? RowColors.ZalriLioTransactionBackgroundAlternate : RowColors.OddBackground);
			this.Foreground = UIDefaults.ColorWindowText;
			// The cell value is replaced by display text before the base renderer draws it, so
			// subclasses receive the extract, which may be null.
			cellEvent.Value = GetRenderableValue(lex);
			base.RenderCell(grid, rowInfo, g, bounds, highlightSelection, cellEvent, cellInfoEvent);
		}
	}

	// ------------------------------------------ EngineCellRenderer -------------------------------
	/// <summary>
	/// A base class for the cell renderers that have an associated engine
	/// </summary>
	internal abstract class EngineCellRenderer : TransactionCellRenderer
	{
		protected EngineCellRenderer() : base()
		{
		}

		/// <summary>
		/// The engine is optional, and the parameterless constructor leaves it null.
		/// </summary>
		protected EngineCellRenderer(LogEngine engine) : this()
		{
			this.Engine = engine;
		}

		public LogEngine Engine
		{
			get { return m_Engine; }
			set { m_Engine = value; }
		}

		private LogEngine m_Engine;
	}
}
