#if PERFORMANCE


namespace Reflector.Disassembler
{
	class Performance
	{
		public static void Start(string name)
		{
		}
		
		public static void Stop(string name)
		{
		}
		
		public static void Clear()
		{
		}
		
		public static void Write(string fileName)
		{
		}
	}
}
#endif
