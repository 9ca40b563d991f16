namespace Zalrilio.Client.Common.Domain
{
    /// <summary>
    /// The product a program asks the activation client about: its name, code and version.
    /// </summary>
    public class ProductInformation
    {
        public string ProductName { get; set; }

        public int ProductCode { get; set; }

        public int MajorVersion { get; set; }

        public int MinorVersion { get; set; }
    }
}
