using System;

namespace ZalriLio.SqlServer.ConnectionControl.SmartAssembly
{
    /// <summary>Marks a method whose local variables must not be captured in error reports.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public sealed class DoNotCaptureVariablesAttribute : Attribute
    {
    }

    /// <summary>Marks a field, parameter or class whose value must not be captured in error reports.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property)]
    public sealed class DoNotCaptureAttribute : Attribute
    {
    }

    /// <summary>
    /// A secret (a password or a connection string holding one) that prints as a placeholder, so it
    /// stays out of logs and error reports. Only UnredactedString gives the text back.
    /// </summary>
    [DoNotCapture]
    public sealed class RedactedString
    {
        [DoNotCapture]
        private readonly string m_Value;

        public RedactedString(string value)
        {
            m_Value = value;
        }

        [DoNotCaptureVariables]
        public string UnredactedString() => m_Value;

        public override string ToString() => "<redacted>";
    }
}
