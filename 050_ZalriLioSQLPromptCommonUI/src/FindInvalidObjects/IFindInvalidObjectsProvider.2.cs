/*
 * Shows the find-invalid-objects view for the given connection properties.
 */
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
    public interface IFindInvalidObjectsProvider
    {
        void Show(ConnectionProperties connectionProperties);
    }
}
