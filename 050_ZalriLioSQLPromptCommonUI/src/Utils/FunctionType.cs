/*
 * Function kinds, with Unknown as the last member.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Utils {
    internal enum FunctionType {
        Table,
        Scalar,
        Inline,
        Unknown
    }
}
