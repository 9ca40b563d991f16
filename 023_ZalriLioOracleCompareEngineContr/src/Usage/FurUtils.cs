/*
 * Turns an exception into a payload nested under "Exception", with the keys "Exception.Type" and
 * "Exception.StackTrace", plus "Exception.Code" for Oracle errors. A null exception gives null.
 */
using System;
using Devart.Data.Oracle;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage
{
    public static class FurUtils
    {
        public static FurPayload GetPropertiesForException(Exception exception)
        {
            if (exception == null) return null;
            // An exception that was never thrown has a null stack trace, which is stored as a null
            // value.
            var exceptionProperties = new FurPayload
            {
                { "Type", exception.GetType().Name },
                { "StackTrace", exception.StackTrace }
            };
            if (exception is OracleException orclException)
            {
                exceptionProperties.Add("Code", orclException.Code);
            }
            return new FurPayload { { "Exception", exceptionProperties } };
        }
    }
}
