namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration
{
    /// <summary>
    /// An interface to expose Data that has already been generated
    /// </summary>
    internal interface IExistingGeneratedData
    {
        /// <summary>
        /// The index i addresses a value already generated. The three getters describe the same
        /// cell.
        /// </summary>
        object GetValue(int i);

        CellErrorReason GetCellErrorReason(int i);

        CellState GetCellState(int i);
    }
}
