/*
 * Lazily creates one process-wide options object under a lock and returns that same object on
 * every call. The private constructor prevents other instances.
 */
namespace ZalriLio.SqlPrompt.Engine
{
	public sealed class SqlPromptEngineOptions
	{
		private static SqlPromptEngineOptions singletonInstance;
		private static readonly object SINGLETON_LOCK = new object();

		public static SqlPromptEngineOptions GetOptions()
		{
			lock (SINGLETON_LOCK)
			{
				if (singletonInstance == null)
				{
					singletonInstance = new SqlPromptEngineOptions();
				}
				return singletonInstance;
			}
		}

		private SqlPromptEngineOptions()
		{
		}
	}
}
