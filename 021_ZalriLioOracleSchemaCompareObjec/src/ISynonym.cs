using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// A synonym - an alias to another object. Note that this type covers both public and private synonyms in all schemas.
    /// </summary>
    public interface ISynonym : ISchemaObject, IDatabaseObject, IEditionable
    {
        /// <summary>
        /// The schema that the target object is contained in. In some cases this will still be <c>PUBLIC</c>, which represents <see cref="PublicSynonym"/>s.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        string TargetSchema { get; }

        /// <summary>
        /// The name of the object that this alias points to in <see cref="TargetSchema"/>.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        string TargetName { get; }

        /// <summary>
        /// The name of the target link that should be used to resolve this synonym.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        string DatabaseLink { get; }
    }
}
