using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// Carries changes from a simple generator UI back to its owner.
    /// </summary>
    public delegate void ModifiedGeneratorDataEventHandler(object sender, ModifiedGeneratorDataEventArgs e);

    /// <summary>
    /// Represents a User Interface component for <see cref="GeneratorSimpleUI">Simple Generator</see> that allows users
    /// to pick their own random (or non-random) data according to the settings <see cref="IGeneratorSimpleUI">gotten from generator</see><br/>
    /// Add this interface to your GeneratorUI object to enable simplified UI and enable for Advanced generators
    /// </summary>
    public interface IGeneratorSimpleUI
    {
        /// <summary>
        /// Event handler used to communicate between the UI and the User Control.
        /// </summary>
        ///<remarks>This handler is public so that the UI can pass data back to the GeneratorSimpleUI</remarks>
        ModifiedGeneratorDataEventHandler Modified { get; set; }

        /// <summary>
        /// Provides information of the table and field that the generator is attached to.
        /// Used in various cases where knowledge of the type (date, number etc) being produced is helpful
        /// </summary>
        /// <remarks>This function should only be called once and at the start, but before InitialiseComponents
        /// and self.Controls.add statements.</remarks>
        void ConfigureFieldAndTable(SDGTable table, SDGField field);
    }

    /// <summary>
    /// Adds access to the generator controller for simple UIs that need it.
    /// </summary>
    public interface IGeneratorSimpleUIEx : IGeneratorSimpleUI
    {
        /// <summary>
        /// Hands over the controller through which generators are created.
        /// </summary>
        void SetUpGeneratorFactory(DataGeneratorController dataGeneratorController);
    }
}
