/*
 * Same keyed set and get pairs as IMutablePropertyStore, also over IBackingMap. An object of one
 * type is not an instance of the other unless it implements both.
 */
namespace GraphAlgorithms
{
	internal interface IMutableStore : IBackingMap
	{
		void SetObject
			(object key,
			 object value);
		
		object GetValue
			(object key);
		
		void SetBool
			(object key,
			 bool value);
		
		bool GetBoolValue
			(object key);
		
		void SetDouble
			(object key,
			 double value);
		
		double GetDoubleValue
			(object key);
		
		void SetInt
			(object key,
			 int value);
		
		int GetIntValue
			(object key);
	}
}
