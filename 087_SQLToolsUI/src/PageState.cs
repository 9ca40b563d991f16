internal partial struct PageState
{
    /// <summary>
    /// Returns the state to its start: position zero, both references cleared.
    /// </summary>
    internal void Reset()
    {
        this.position = 0;
        this.current = null;
        this.previous = null;
    }
}
