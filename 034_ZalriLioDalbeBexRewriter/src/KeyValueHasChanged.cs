/*
 * Callback signature taking the owning KeyValue, the changed key and its new value.
 */
namespace ZalriLio.DalbeBex.Rewriter
{
    public delegate void KeyValueHasChanged(KeyValue owner, string key, object newValue);
}
