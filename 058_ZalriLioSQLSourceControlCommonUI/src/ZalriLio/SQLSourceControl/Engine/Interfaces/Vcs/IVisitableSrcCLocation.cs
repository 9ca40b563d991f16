using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs
{
    /// <summary>
    /// A location that tells a visitor which kind of location it is.
    /// </summary>
    public interface IVisitableSrcCLocation
    {
        T Accept<T>(ISrcCLocationVisitor<T> visitor);
    }
}
