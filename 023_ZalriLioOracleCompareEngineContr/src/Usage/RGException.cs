/*
 * A DataCompareException subtype whose constructors only forward to the base. It therefore passes
 * the type check in AppInsightsUsageReporter.ReportException and is reported the same way.
 */
using System;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Exceptions;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage
{
    public class RGException : DataCompareException
    {
        public RGException()
        {
        }

        public RGException(string message) : base(message)
        {
        }

        public RGException(SensitiveString message) : base(message)
        {
        }

        public RGException(SensitiveString message, Type originalExceptionType) : base(
            message, originalExceptionType)
        {
        }
    }
}
