/*
 * Answers whether a given name is a system function.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.ModelFactory.Functions
{
    internal interface ISystemFunctionsProvider
    {
        bool IsSystemFunction(string name);
    }
}
