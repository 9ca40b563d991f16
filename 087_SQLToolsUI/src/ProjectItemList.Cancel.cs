/// <summary>
/// The owner's way to stop the list: Cancel disposes it, and ShouldCancel then stays true.
/// </summary>
internal sealed partial class ProjectItemList
{
    private bool _shouldCancel;

    public bool ShouldCancel
    {
        get { return this._shouldCancel; }
    }

    public void Cancel()
    {
        this._shouldCancel = true;
        this.Dispose();
    }
}
