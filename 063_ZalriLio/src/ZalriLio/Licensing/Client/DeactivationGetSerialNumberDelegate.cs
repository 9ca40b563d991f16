/*
 * Declares a callback that maps a serial number to per-product feature lists, returned through an
 * out dictionary.
 */
using System.Collections.Generic;

namespace ZalriLio.Licensing.Client
{
    public delegate void DeactivationGetSerialNumberDelegate (string strSerialNumber, out IDictionary<string, IList<Licence.LicenceFeature>> dictRegisteredProducts, object objUserContext);
}
