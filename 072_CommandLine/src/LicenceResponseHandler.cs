/*
 * Handler taking an XML response, Licence, extension flag and context; returns bool.
 */
using ZalriLio.Licensing.Client;

internal delegate bool LicenceResponseHandler(string XmlResponse, Licence licence, bool extension, object objUserContext);
