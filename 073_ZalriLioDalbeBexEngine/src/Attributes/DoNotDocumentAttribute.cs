using System;

namespace ZalriLio.DalbeBex.Engine.Attributes
{
    /// <summary>
    /// Used to mark a class as not for external documentation generation.
    /// </summary>
    /// <remarks>
    /// Ordinarily all public/protected classes/properties/methods are documented and released for customers to see. Putting this
    /// attribute on a class means that no documentation will be generated. If it's public then it will still be accessible by third
    /// parties, but they won't have any easy documentation on what it does.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Class)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1019:DefineAccessorsForAttributeArguments", Justification = "This attribute exists solely to contain a reason string that will be displayed in the Visibility Project's csv file")]
    internal class DoNotDocumentAttribute : Attribute
    {
        /// <summary>
        /// Read-only; set once by the constructor and carries the text shown wherever the
        /// undocumented item is listed.
        /// </summary>
        public string Reason { get; }

        /// <summary>
        /// The reason string is required; no check is made on its content.
        /// </summary>
        public DoNotDocumentAttribute(string reason)
        {
            Reason = reason;
        }
    }
}
