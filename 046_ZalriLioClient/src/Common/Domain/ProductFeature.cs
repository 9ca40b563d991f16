namespace Zalrilio.Client.Common.Domain
{
    /// <summary>
    /// A licensed feature of a product and how many of it the licence grants.
    /// </summary>
    public class ProductFeature
    {
        public ProductFeature(string name, int count)
        {
            Name = name;
            Count = count;
        }

        public string Name { get; }

        public int Count { get; }
    }
}
