using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// A simple view of another table or view. Views don't store data themselves, but are a precomputed query
    /// for the associated table(s).
    /// </summary>
    public interface IView : ITableObject, IHasConstraints, IIsValid, IHasComment, IEditionable
    {
        /// <summary>
        /// The SQL that this view represents.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        string Query { get; }

        /// <summary>
        /// The type of <see cref="IViewConstraint"/> that is applied to this view. Will 
        /// be <c>null</c> if there are no subquery restrictions on the view.
        /// </summary>
        [Comparison(ComparisonType.Class)]
        IViewConstraint SubQueryRestriction { get; }

        /// <summary>
        /// The bequeath mode of this view.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        ViewBequeathMode Bequeath { get; set; }

        /// <summary>
        /// Whether this is an editioning view.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        bool Editioning { get; set; }

        /// <summary>
        /// If this is a typed view, specifies how each row of the view is identified.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        string ObjectIdentifier { get; set; }

        /// <summary>
        /// Specifies the type of the typed view.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        string Type { get; set; }

        /// <summary>
        /// If this is a typed view, specifies the owner of the type used for the typed view. Will be <c>null</c>
        /// if this is not the case.
        /// </summary>
        string TypeOwner { get; set; }

        /// <summary>
        /// Specifies the name of a previously created view from which this typed view inherits the type hierarchy.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        string SuperViewName { get; set; }
    }
}
