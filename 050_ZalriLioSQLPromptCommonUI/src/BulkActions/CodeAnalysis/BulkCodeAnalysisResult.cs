/*
 * Immutable pairing of an analysed file's full path with the analysis result produced for it.
 */
using ZalriLio.CodeAnalysis.SqlServer.Core.Api;

namespace ZalriLio.SQLPrompt.CommonUI.BulkActions.CodeAnalysis
{
	sealed class BulkCodeAnalysisResult
	{
		public string Path { get; }
		public CodeAnalysisResult Result { get; }

		public BulkCodeAnalysisResult(string path, CodeAnalysisResult analysisResult)
		{
			Path = path;
			Result = analysisResult;
		}
	}
}
