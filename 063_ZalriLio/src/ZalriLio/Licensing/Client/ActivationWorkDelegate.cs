/*
 * Declares a callback signature taking a Licence and an untyped context object.
 */
namespace ZalriLio.Licensing.Client
{
    public delegate void ActivationWorkDelegate(Licence licence, object objUserContext);
}
