/*
 * Parses a sorted list of script files on several worker tasks and hands the ParseResults to a
 * single consumer as a lazy sequence. Workers pull files from a throttled queue and add results to
 * an ordered collection built from the same list; the consumer drains that collection and marks
 * each item complete on the queue. A worker failure cancels a linked token, so the consumer stops
 * and the failure is rethrown after the workers are awaited.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    internal sealed class OrderedScriptFileParser
    {
        /// <summary>
        /// Bound handed to ThrottledWorkQueue; the consumer calls WorkItemComplete once for each
        /// result it takes.
        /// </summary>
        const int BoundedCapacity = 5;
        private readonly int m_DegreeOfParallelism;
        private readonly CancellationToken m_CancellationToken;
        private readonly ConcurrentScriptFileParser m_ScriptFileParser;
        private ThrottledWorkQueue<FileInfo> m_ThrottledInputFiles;
        private OrderedConcurrentCollection<FileInfo, ParseResult> m_AsyncParseResults;
        private CancellationTokenSource m_ParseCancellation;

        public OrderedScriptFileParser(ConcurrentScriptFileParser scriptFileParser, int degreeOfParallelism, CancellationToken cancellationToken)
        {
            m_CancellationToken = cancellationToken;
            m_DegreeOfParallelism = degreeOfParallelism;
            m_ScriptFileParser = scriptFileParser;
        }

        public IEnumerable<ParseResult> Parse(List<FileInfo> sortedFiles)
        {
            // Workers start here, before the returned sequence is enumerated, and the fields are
            // replaced on each call, so one instance serves one Parse at a time.
            m_ParseCancellation = CancellationTokenSource.CreateLinkedTokenSource(m_CancellationToken);
            m_ThrottledInputFiles = new ThrottledWorkQueue<FileInfo>(sortedFiles, BoundedCapacity, m_ParseCancellation.Token);
            m_AsyncParseResults = new OrderedConcurrentCollection<FileInfo, ParseResult>(sortedFiles, m_ParseCancellation.Token);

            var parseTasks = StartParsing();

            return StartReturningResults(parseTasks);
        }

        private Task[] StartParsing()
        {
            // Starts one ParseFiles loop per degree of parallelism; if the caller's token is
            // already cancelled, the tasks never run.
            return Enumerable.Range(0, m_DegreeOfParallelism)
                             .Select(_ => Task.Factory.StartNew(ParseFiles, m_CancellationToken))
                             .ToArray();
        }

        /// <summary>
        /// Task.WaitAll at the end runs only if the caller enumerates to the end, so stopping early
        /// skips the check for worker errors.
        /// </summary>
        private IEnumerable<ParseResult> StartReturningResults(Task[] parseTasks)
        {
            using (var results = m_AsyncParseResults.GetConsumingEnumerable().GetEnumerator())
            {
                while (true)
                {
                    try
                    {
                        if (!results.MoveNext())
                            break;
                    }
                    catch (OperationCanceledException)
                    {
                        // Tells the caller's own cancellation, which is rethrown, apart from the
                        // linked cancellation that a failing worker raised.
                        if (m_CancellationToken.IsCancellationRequested)
                            throw;
                        // A parse task failed; the wait below rethrows its error
                        break;
                    }
                    m_ThrottledInputFiles.WorkItemComplete();
                    yield return results.Current;
                }
            }

            // Make sure to check any exception the parsing tasks might have thrown
            Task.WaitAll(parseTasks, m_CancellationToken);
        }

        private void ParseFiles()
        {
            FileInfo fileInfo;
            try
            {
                // The worker exits once TryDequeue returns false.
                while (m_ThrottledInputFiles.TryDequeue(out fileInfo))
                {
                    m_AsyncParseResults.Add(fileInfo, m_ScriptFileParser.Parse(fileInfo));
                }
            }
            catch
            {
                // Signals the consumer and the other workers, which share the linked token, before
                // the error is rethrown into this task for Task.WaitAll to report.
                m_ParseCancellation.Cancel();
                throw;
            }
        }
    }
}
