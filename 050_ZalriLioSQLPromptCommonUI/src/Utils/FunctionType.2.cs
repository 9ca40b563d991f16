/*
 * Internal function kinds, valued 0 to 3 with Unknown last.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    enum FunctionType
    {
        Table,
        Scalar,
        Inline,
        Unknown
    }
}
