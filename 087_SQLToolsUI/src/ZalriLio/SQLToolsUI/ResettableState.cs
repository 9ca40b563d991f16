/*
 * Resets a ResettableState in place by zeroing one field and nulling two others.
 */
namespace ZalriLio.SQLToolsUI
{
    internal partial struct ResettableState {
        internal void Reset()
        {
            ayb = 0;
            ayc = null;
            this.b = null;
        }
    }
}
