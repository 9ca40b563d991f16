/*
 * Runs a caller's delegate on a pooled background thread that has an enlarged stack, and blocks
 * the caller until the delegate finishes. It rethrows any exception the delegate raised, or throws
 * TimeoutException after 30 seconds. ExecuteAction wraps the delegate and hands it to QueueAction,
 * which, under one lock, wakes an idle worker, leaves the work queued once the thread cap is
 * reached, or starts a new worker. Workers run DoWork, draining the shared queue, and exit after
 * 10 seconds with no work. Config reads the stack size, thread cap and an enable switch from an
 * environment variable once, in its static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;

namespace ZalriLio.DalbeBex.ASTParser.Factory
{
    public sealed class BigStackActionInvoker : IActionInvoker
    {
        /// <summary>
        /// Guards the queue and both counters; QueueAction and DoWork read and write them only
        /// while holding it.
        /// </summary>
        private static readonly object SMutex = new object();
        private static readonly Queue<Action> SPendingActions = new Queue<Action>();
        /// <summary>
        /// Auto-reset, so each Set releases at most one waiting worker.
        /// </summary>
        private static readonly AutoResetEvent SIdleThreadResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// Number of workers waiting for work; QueueAction decrements it when it signals one, so a
        /// signalled worker does not decrement it again.
        /// </summary>
        private static int _sIdleThreadCount;
        /// <summary>
        /// Number of live workers, compared with Config.MaxThreadCount before a new thread is
        /// started.
        /// </summary>
        private static int _sWorkerThreadsCount;

        /// <summary>
        /// Evaluated once on first use and then cached for the process.
        /// </summary>
        public static readonly Lazy<bool> HasPermission =
            new Lazy<bool>(() =>
            {
                return AppDomain.CurrentDomain.IsFullyTrusted;
            });

        public void ExecuteAction(Action action)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            // Without full trust the call fails before anything is queued.
            if (!HasPermission.Value)
                throw new InsufficientExecutionStackException(
                    "Unable to set an increased stack size for the SQL parser thread. This can be fixed by ensuring the program has FullTrust");

            using (var startedEvent = new ManualResetEvent(false))
                using (var completedEvent = new ManualResetEvent(false))
                {
                    // Written by the worker and read here only after completedEvent is signalled;
                    // after a timeout it is never read.
                    Exception error = null;
                    QueueAction(
                        () =>
                        {
                            // Signalled before the delegate runs, so the 30-second timeout below
                            // counts from the start of execution rather than from queueing.
                            startedEvent.Set();
                            try
                            {
                                action();
                            }
                            catch (Exception e)
                            {
                                error = e;
                            }
                            finally
                            {
                                try
                                {
                                    completedEvent.Set();
                                }
                                catch (ObjectDisposedException)
                                {
                                    // Allowable race condition where we are setting the event, but the main thread has given up on timeout, and disposed the event
                                }
                            }
                        });

                    // Waits with no limit: when the thread cap is reached, the delegate stays
                    // queued until some worker finishes its current item and picks it up.
                    startedEvent.WaitOne();
                    // On timeout the delegate keeps running on its worker; only the caller stops
                    // waiting, and the events are disposed as the using blocks end.
                    if (!completedEvent.WaitOne(TimeSpan.FromSeconds(30)))
                        throw new TimeoutException("Parse operation timed out");

                    // The exception caught on the worker is rethrown on the calling thread.
                    if (error != null)
                        throw error;
                }
        }

        private static void QueueAction(Action action)
        {
            lock (SMutex)
            {
                SPendingActions.Enqueue(action);
                // Reusing a waiting worker is preferred over starting a new one.
                if (_sIdleThreadCount > 0)
                {
                    // Wake up an idle thread
                    SIdleThreadResetEvent.Set();
                    // Counted here rather than in the woken worker, so a second QueueAction before
                    // that worker runs sees one fewer idle thread and signals another or starts a
                    // thread.
                    _sIdleThreadCount--;
                }
                else if (_sWorkerThreadsCount == Config.MaxThreadCount)
                {
                    // Can't spawn thread, thread exhaustion limit reached
                }
                else
                {
                    // Spawn a new thread
                    _sWorkerThreadsCount++;
                    // Stack size in bytes: with the default of 32 MB this is 32 * 1024 * 1024 =
                    // 33554432.
                    var thread = new Thread(DoWork, Config.StackSizeMb * 1024 * 1024)
                                     {Name = "ActionInvoker worker", IsBackground = true};
                    thread.Start();
                }
            }
        }

        /// <summary>
        /// Worker loop: it takes queued work under the lock, and if there is none it registers as
        /// idle and waits up to 10 seconds for a signal. After the wait it takes work if any is
        /// queued; otherwise it decrements the worker count and the thread ends.
        /// </summary>
        private static void DoWork()
        {
            while (true)
            {
                Action action = null;
                lock (SMutex)
                {
                    if (SPendingActions.Count > 0)
                    {
                        action = SPendingActions.Dequeue();
                    }
                    if (action == null)
                        _sIdleThreadCount++;
                }
                if (action == null)
                {
                    var gotWork = SIdleThreadResetEvent.WaitOne(10 * 1000);
                    lock (SMutex)
                    {
                        // A timed-out wait was never matched by QueueAction's decrement, so the
                        // worker removes itself from the idle count.
                        if (!gotWork)
                            _sIdleThreadCount--;
                        if (SPendingActions.Count > 0)
                            action = SPendingActions.Dequeue();
                        else
                            _sWorkerThreadsCount--;
                    }
                    if (action == null)
                        break;
                }

                // Runs outside the lock so other threads can queue and dequeue work while it
                // executes.
                action?.Invoke();
            }
        }

        /// <summary>
        /// Its static constructor sets all three values once; SetValues can later override any of
        /// them.
        /// </summary>
        public static class Config
        {
            static Config()
            {
                string configValue;
                try
                {
                    configValue = Environment.GetEnvironmentVariable("ZALRILIO_COMPARE_BIGSTACK");
                }
                catch (SecurityException)
                {
                    configValue = null;
                }

                // Defaults used when the variable is unset, disabled, or gives no size or thread
                // count.
                var stackSizeMb = 32;
                var maxThreadCount = 4;
                bool enabled;
                ParseConfig(configValue, out enabled, ref stackSizeMb, ref maxThreadCount);
                // Always passes non-null values, so all three properties are set here, clipped to
                // their ranges.
                SetValues(enabled, stackSizeMb, maxThreadCount);
            }

            public static bool Enabled { get; private set; }

            public static int StackSizeMb { get; private set; }

            public static int MaxThreadCount { get; private set; }

            /// <summary>
            /// A null argument leaves that setting unchanged. Stack size is kept within 4 to 64 MB
            /// and thread count within 1 to the processor count; for example, 100 MB becomes 64 and
            /// 0 threads becomes 1.
            /// </summary>
            public static void SetValues(bool? enabled, int? stackSizeMb, int? maxThreadCount)
            {
                int Clip(int value, int min, int max)
                {
                    return value < min ? min : value > max ? max : value;
                }

                if (enabled.HasValue)
                    Enabled = enabled.Value;
                if (stackSizeMb.HasValue)
                    StackSizeMb = Clip(stackSizeMb.Value, 4, 64);
                if (maxThreadCount.HasValue)
                    MaxThreadCount = Clip(maxThreadCount.Value, 1, Environment.ProcessorCount);
            }

            /// <summary>
            /// Parse config value provided by ZALRILIO_COMPARE_BIGSTACK env variable
            /// </summary>
            public static void ParseConfig(string configValue, out bool enabled, ref int stackSizeMb, ref int maxThreadCount)
            {
                // Enabled is true for any non-empty value other than the five listed words,
                // compared ignoring case; for example, "off" disables and "yes" enables. When
                // disabled, the size and count keep the values passed in.
                configValue = configValue?.Trim();
                var disabledValues = new[] {"DISABLED", "NO", "OFF", "0", "FALSE"};
                enabled = !string.IsNullOrEmpty(configValue) && disabledValues.All(x =>
                              !configValue.Equals(x, StringComparison.InvariantCultureIgnoreCase));
                if (!enabled)
                    return;

                // Replaces result with the first match of the pattern parsed as an int; it keeps
                // the passed-in value when nothing matches or the digits do not fit in an int.
                int Parse(string pattern, ref int result)
                {
                    var match = Regex.Match(configValue, pattern, RegexOptions.IgnoreCase);
                    if (match.Success && int.TryParse(match.Value, out var parsed))
                        result = parsed;
                    return result;
                }

                // Takes a number with no leading zero that is not preceded by a digit and is
                // followed by optional spaces and MB. For "on 16 MB 2 threads" this gives 16, and
                // the next line gives 2; that line also accepts THREAD.
                Parse("(?<=^|[^0-9])[1-9][0-9]*(?=\\s*MB)", ref stackSizeMb);
                Parse("(?<=^|[^0-9])[1-9][0-9]*(?=\\s*THREADS?)", ref maxThreadCount);
            }
        }
    }
}
