using ZalriLio.SQLDataGenerator.Engine.TableSources;

namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// Tells the controller that this generator requires a data source.
    /// </summary>
    public interface IDataBoundGenerator
    {
        /// <summary>
        /// Called by the controller to give the generator its data source.
        /// </summary>
        /// <param name="tableSource">A ITableSource</param>
        /// <returns>
        /// It will either return false, this is used to stop the SetTableSource being used by multiple DataBoundGenerators.
        /// 
        /// This is because a generated mapped table will throw a Stack overflow exception.
        /// </returns>
        bool SetTableSchema(ITableSchema tableSource);

        /// <summary>
        /// Returns the data source the generator is using.
        /// </summary>
        /// <returns>A null ITableSource or the ITableSource which the generator is using.</returns>
        ITableSchema GetTableSchema();
    }
}
