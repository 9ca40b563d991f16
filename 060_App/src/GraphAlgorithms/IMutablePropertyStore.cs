/*
 * Keyed store over IBackingMap with set and get pairs for object, bool, double and int.
 * IMutableStore declares the same members over the same base.
 */
namespace GraphAlgorithms
{
	internal interface IMutablePropertyStore : IBackingMap
	{
		void SetObject(object key, object value);
		
		object GetValue
			(object key);
		
		void SetBool
			(object key,
			 bool    value);
		
		bool GetBoolValue
			(object key);
		
		void SetDouble(object key, double value);
		
		double GetDoubleValue
			(object key);
		
		void SetInt
			(object key,
			 int value);
		
		int GetIntValue
			(object key);
	}
}
