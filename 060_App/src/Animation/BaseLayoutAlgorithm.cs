/*
 * Abstract layout base that passes name and description straight to LayoutAlgorithm.
 */
namespace Animation
{
    internal abstract class BaseLayoutAlgorithm : LayoutAlgorithm
    {
        protected BaseLayoutAlgorithm(string name, string description) : base(name, description)
        {
        }
    }
}
