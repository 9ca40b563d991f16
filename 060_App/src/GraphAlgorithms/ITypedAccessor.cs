/*
 * Reads keyed values as object, int, double or bool; IDataProvider.GetDataProvider returns one of
 * these.
 */
namespace  GraphAlgorithms
{
	internal interface ITypedAccessor
	{
		object GetValue
			(object key);
		
		int GetIntValue
			(object key);
		
		double GetDoubleValue
			(object key);
		
		bool GetBoolValue
			(object key);
	}
}
