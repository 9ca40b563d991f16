/*
 * Cursor protocol: IsValid, Current and Advance for stepping, plus Initialize, Reset, Remove2 and
 * Size.
 */
namespace GraphAlgorithms
{
	internal interface ICursor
	{
		bool IsValid
		{
			get;
		}
		
		void Advance
			();
		
		void Remove2
			();
		
		void Initialize
			();
		
		void Reset
			();
		
		object Current
		{
			get;
		}
		
		int Size
		{
			get;
		}
	}
}
