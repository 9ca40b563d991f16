/*
 * Runs rule-based analysis over every .sql file under a directory tree, optionally auto-fixing
 * each file first, and collects one result per file. Analyze enumerates the files once. For each
 * file it analyses, passes that result to the auto fixer when fixing, then analyses again, so the
 * stored result matches the file's final content. Callers set the three callbacks before calling
 * Analyze. Each callback receives a percentage and the file's path relative to the root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using ZalriLio.CodeAnalysis.SqlServer.Core.Api;
using ZalriLio.CodeAnalysis.SqlServer.Core.Processors;
using ZalriLio.CodeAnalysis.SqlServer.Core.Processors.Issues;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Analysis.AutoFixes;
using ZalriLio.SqlPrompt.Analysis.Engine.Settings;
using ZalriLio.SqlPrompt.Core.IO.FileSystem;

namespace ZalriLio.SQLPrompt.CommonUI.BulkActions.CodeAnalysis
{
	sealed class BulkAnalyzer
	{
		private readonly IUsageReporter _usageReporter;
		private readonly IDirectory _directory;
		private readonly IFile _file;
		private readonly FileAutoFixer _fileAutoFixer;
		private readonly IRuleCodeAnalysisService _codeAnalysisService;

		public Action<int, string> OnAnalyzeStart { get; set; }
		public Action<int, string> OnFixStart { get; set; }
		public Action<int, string, string> OnAnalyzeEnd { get; set; }

		public BulkAnalyzer(IRuleCodeAnalysisService ruleCodeAnalysisService,
							IUsageReporter usageReporter,
							IDirectory directory,
							IFile file,
							FileAutoFixer fileAutoFixer)
		{
			_usageReporter = usageReporter;
			_directory = directory;
			_file = file;
			_fileAutoFixer = fileAutoFixer;
			_codeAnalysisService = ruleCodeAnalysisService;
		}

		public (bool Cancelled, IEnumerable<BulkCodeAnalysisResult>) Analyze(
			string path,
			bool fixIssues,
			bool createBackups,
			CancellationToken cancellationToken)
		{
			var filesToAnalyze = GetFiles(path);
			// Position is 1-based, so with 4 files the first reports 25 and the last 100; with no
			// files the loop never runs.
			int PercentageProgress(int current) => Convert.ToInt32(current * 1f / filesToAnalyze.Length * 100f);
			// Strips the root prefix and any leading separators, so root C:\sql and file
			// C:\sql\a\b.sql give a\b.sql.
			string ToRelativeFilePath(string itemPath) => itemPath.Substring(path.Length).TrimStart(System.IO.Path.DirectorySeparatorChar);

			_usageReporter.ReportFeatureUsage("bulkaction.codeanalysis.started", new[]
			{
				new PayloadItem("files", filesToAnalyze.Length),
				new PayloadItem("toolbelt.essentials.feature", true)
			});

			var analysisResults = new List<BulkCodeAnalysisResult>();

			foreach (var (file, position) in filesToAnalyze.Select((file, position) => (file, position + 1)))
			{
				// Cancellation is checked only between files, and it discards every result
				// gathered so far.
				if (cancellationToken.IsCancellationRequested)
				{
					return (true, Enumerable.Empty<BulkCodeAnalysisResult>());
				}

				var percentageProgress = PercentageProgress(position);
				var relativeFilePath = ToRelativeFilePath(file);

				try
				{
					if (fixIssues)
					{
						var analysisResult = AnalyzeFile(cancellationToken, percentageProgress, file, relativeFilePath);
						OnFixStart?.Invoke(percentageProgress, relativeFilePath);
						_fileAutoFixer.FixIssues(file, analysisResult, createBackups);
					}
					// After fixing, this second pass makes the recorded issues match the rewritten
					// file; without fixes it is the only pass.
					var analysisResult2 = AnalyzeFile(cancellationToken, percentageProgress, file, relativeFilePath);
					analysisResults.Add(new BulkCodeAnalysisResult(file, analysisResult2));

					// Only the first issue exception's message is passed on, and null means no
					// error.
					var error = analysisResult2.IssueExceptions.Any() ? analysisResult2.IssueExceptions.First().Message : null;
					OnAnalyzeEnd?.Invoke(percentageProgress, relativeFilePath, error);
				}
				catch (Exception e)
				{
					// A failing file is reported with its exception message and left out of the
					// results, and the loop continues.
					OnAnalyzeEnd?.Invoke(percentageProgress, relativeFilePath, e.Message);
				}
			}

			return (false, analysisResults);
		}

		private string[] GetFiles(string path)
		{
			// The lowercase check keeps only names ending in .sql, in any letter case, out of
			// whatever the pattern matched.
			return _directory.GetFiles(path, "*.sql", System.IO.SearchOption.AllDirectories)
						.Where(x => x.ToLower().EndsWith(".sql"))
						.ToArray();
		}

		/// <summary>
		/// Analyzes the specified `file` and returns its analysis result.
		/// </summary>
		private CodeAnalysisResult AnalyzeFile(CancellationToken cancellationToken, int percentageProgress, string fileName, string relativeFilePath)
		{
			OnAnalyzeStart?.Invoke(percentageProgress, relativeFilePath);

			var fileContents = _file.ReadAllText(fileName);
			var analysisResult = _codeAnalysisService.PerformScriptAnalysis(fileContents, cancellationToken);
			return analysisResult;
		}
	}
}
