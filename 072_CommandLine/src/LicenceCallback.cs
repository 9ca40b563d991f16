/*
 * Callback signature handing a Licence plus the caller's context object.
 */
using ZalriLio.Licensing.Client;

internal delegate void LicenceCallback(Licence licence, System.Object objUserContext);
