/*
 * A property access given by a name string instead of an IPropertyReference, with a target
 * expression and an int array CompileTimeTypePositions.
 */
namespace Reflector.CodeModel
{
    public interface IDynamicPropertyReferenceExpression : IExpression, IHasIlOffset
    {
        IExpression Target
        {
            get;
            set;
        }
        string PropertyName
        {
            get;
            set;
        }
        int[] CompileTimeTypePositions
        {
            get;
            set;
        }
    }
}
