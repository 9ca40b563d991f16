using System.Collections;

namespace ZalriLio.SQLDataGenerator.UI.Common
{
	/// <summary>
	/// Holds the values of a PropertyBag in a hashtable keyed by property name. The indexer and the
	/// bag's get and set callbacks share this one store, so a value written either way can be read
	/// both ways.
	/// </summary>
	public class PropertyTable : PropertyBag
	{
		#region Fields (1) 

		private readonly Hashtable propValues;

		#endregion Fields 

        #region Constructors (1) 

        public PropertyTable()
		{
			propValues = new Hashtable();
		}

        #endregion Constructors 

        #region Properties (1) 

        public object this[string key]
        {
            get
            {
                // An absent key gives null instead of throwing.
                return propValues[key];
            }
            set
            {
                propValues[key] = value;
            }
        }

        #endregion Properties 

        #region Methods (2) 

        // Protected Methods (2) 

        protected override void OnGetValue(PropertySpecEventArgs e)
		{
			//See if we have this property in the hash
			e.Value = propValues[e.Property.Name];
			// Fills e.Value before the base handler runs, so any event subscribers see the stored
			// value.
			base.OnGetValue(e);
		}	

		protected override void OnSetValue(PropertySpecEventArgs e)
		{
			//Update the hashtable
			propValues[e.Property.Name] = e.Value;
			
			base.OnSetValue(e);
		}

        #endregion Methods 
	}
}
