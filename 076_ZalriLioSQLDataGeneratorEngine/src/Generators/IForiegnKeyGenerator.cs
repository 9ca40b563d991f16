using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// For foriegn keys which need to the information about the field the generator is assigned to.
    /// </summary>
    public interface IForiegnKeyGenerator
    {
        /// <summary>
        /// A generator returns a bool indicating if it references its own field.
        /// </summary>
        /// <remarks>If the generator references its own field it shouldn't use this field when it's populating the owner table, but
        /// will use it when its populating it's own table.</remarks>
        /// <param name="field">The field to check</param>
        /// <returns>A bool indicating if the generator references the field.</returns>
        bool IsReferencingOwnFK(SDGField field);
    }
}
