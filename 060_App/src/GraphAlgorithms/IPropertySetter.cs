/*
 * Keyed writer with setters for object, int (SetIndex), double (SetWeight) and bool (SetFlag).
 */
namespace GraphAlgorithms
{
	internal interface IPropertySetter
	{
		void SetValue(object key, object value);
		
		void SetIndex
			(object key,
			 int value);
		
		void SetWeight
			(object key,
			 double value);
		
		void SetFlag
			(object key,
			 bool value);
	}
}
