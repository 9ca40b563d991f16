/*
 * Callback signature through which data sources report an exception raised while collecting data.
 */
using System;

namespace ZalriLio.Usage.Client.Payload
{
    public delegate void OnDataError(Exception exception);
}
