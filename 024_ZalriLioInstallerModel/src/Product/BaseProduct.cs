using ZalriLio.Installer.Model.Interfaces.Product;

namespace ZalriLio.Installer.Model.Product
{
	/// <summary>
	/// This class is all thats shared between a Product and an Installed Product. It stores
	/// the data thats identical between both classes.
	/// </summary>
	public abstract class BaseProduct : IProduct
	{
		protected BaseProduct (IProductIdentifier id)
		{
			ProductIdentifier = id;
		}

	    public abstract string Name { get; }
	    public abstract string Description { get; }

	    public IProductIdentifier ProductIdentifier { get; }

	    /// <summary>
	    /// Quotes the name and appends the identifier's ToString, e.g. "Tool" - Id: followed by the
	    /// GUID.
	    /// </summary>
	    public override string ToString()
		{
			return $"\"{Name}\" - {ProductIdentifier}";
		}
	}
}
