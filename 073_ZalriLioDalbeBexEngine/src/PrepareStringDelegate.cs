/*
 * Builds a string for a reference-type database object, optionally from its full name, with a
 * caller-chosen context.
 */
namespace ZalriLio.DalbeBex.Engine
{
    public delegate string PrepareStringDelegate<TMap, TContext>(TMap obj, bool useFullName, TContext context) where TMap : class, IDatabaseObject;
}
