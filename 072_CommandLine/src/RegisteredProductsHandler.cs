/*
 * Given a serial number, yields a dictionary of licence feature lists via out.
 */
using System.Collections.Generic;
using ZalriLio.Licensing.Client;

internal delegate void RegisteredProductsHandler(string strSerialNumber, out IDictionary<string, IList<Licence.LicenceFeature>> dictRegisteredProducts, System.Object objUserContext);
