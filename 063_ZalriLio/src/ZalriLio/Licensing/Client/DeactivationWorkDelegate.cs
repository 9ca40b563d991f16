/*
 * Declares a callback signature taking a Licence plus an untyped context object.
 */
namespace ZalriLio.Licensing.Client
{
    public delegate void DeactivationWorkDelegate(Licence licence, object objUserContext);
}
