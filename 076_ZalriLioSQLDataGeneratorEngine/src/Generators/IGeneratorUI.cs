using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// Interface used for creating UserControl in <see cref="GeneratorUI">preconfigured class</see>
    /// GeneratorUI used in a Generator object by setting 
    /// <code>generator.ExternalUI = new GeneratorUI(typeof(GeneratorUI.UserControlFor(ForGeneratorType.Advanced));</code>
    /// </summary>
    public interface IGeneratorUI
    {
        /// <summary>
        /// Property that allows the creation of the UserControl to be overridden
        /// </summary>
        UserControl UserControl { get; set; }

        /// <summary>
        /// Property that allows the saving of information to generator in a simplified format
        /// </summary>
        /// <remarks>If this value is null your <see cref="UIGeneratorStyle">GeneratorStyle</see> will be set to <em>PropertyGrid</em></remarks>
        IGeneratorSimpleUI IGeneratorSimpleUI { get; set; }
    }
}
