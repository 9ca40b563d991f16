using ZalriLio.Shared.Utils;

internal class CancellationRelay : ICancellable
{
    #region Fields

    private StatusEventHandler _status;
    private ICancellable m_canceller;

    #endregion

    /// <summary>
    /// Sets the object that cancellation requests are passed on to.
    /// </summary>
    public void SetCancellable(ICancellable canceller)
    {
        m_canceller = canceller;
        // Copies the current handler across once; a handler set on the relay later is not passed
        // on to the target.
        m_canceller.Status = _status;
    }

    public StatusEventHandler Status
    {
        get { return _status; }
        set { _status = value; }
    }

    public void CancelOperation()
    {
        // Throws if no target has been set through SetCancellable yet.
        m_canceller.CancelOperation();
    }
}
