using System;
using ZalriLio.SQLDataGenerator.Engine.Generators.Manager;

namespace ZalriLio.SQLDataGenerator.UI.Controls
{
    /// <summary>
    /// The generator chosen in SelectGenerator, passed on to the column's details.
    /// </summary>
    public class GeneratorDetailEventArgs : EventArgs
    {
        public GeneratorDetailEventArgs(GeneratorDetails generatorDetails)
        {
            GeneratorDetails = generatorDetails;
        }

        public GeneratorDetails GeneratorDetails { get; }
    }
}
