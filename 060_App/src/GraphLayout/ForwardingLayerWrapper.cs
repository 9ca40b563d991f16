/*
 * Wraps another IGraphView and passes each of its view methods straight through to it unchanged.
 * Because every member is virtual, a subclass can override single calls and keep the rest. The
 * wrapper adds one thing of its own: a lazily created array of route functions that belongs to the
 * wrapper, not to the wrapped view.
 */
namespace GraphLayout;

internal class ForwardingLayerWrapper : IGraphView
{
    private IGraphView inner;

    private App.Geometry.PiecewiseFunction[] edgeRouteCache;

    public virtual App.Geometry.PiecewiseFunction[] EdgeRouteCache
    {
        // Created on first read with four empty slots and kept for the wrapper's lifetime, so
        // later reads return the same array.
        get { return edgeRouteCache ?? (edgeRouteCache = new App.Geometry.PiecewiseFunction[4]); }
    }

    public ForwardingLayerWrapper(IGraphView view)
    {
        inner = view;
    }

    public virtual void SetOrigin(GraphAlgorithms.Edge edge)
    {
        inner.SetOrigin(edge);
    }

    public virtual GraphAlgorithms.ChainLink GetSelection()
    {
        return inner.GetSelection();
    }

    public virtual IGeometryOptions GetColumn(int index)
    {
        return inner.GetColumn(index);
    }

    public virtual double GetColumnWidth(int index)
    {
        return inner.GetColumnWidth(index);
    }

    public virtual GraphAlgorithms.EdgeList2 GetBounds()
    {
        return inner.GetBounds();
    }

    public virtual IGeometryOptions GetRow(int index)
    {
        return inner.GetRow(index);
    }

    public virtual double GetRowHeight(int index)
    {
        return inner.GetRowHeight(index);
    }

    public virtual IGeometryOptions GetCell(int index)
    {
        return inner.GetCell(index);
    }

    public virtual double GetCellWidth(int index)
    {
        return inner.GetCellWidth(index);
    }

    public virtual int GetCount(int index)
    {
        return inner.GetCount(index);
    }
}
