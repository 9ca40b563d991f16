/*
 * Runs progress tasks from a console program and lets the user cancel them with Escape or Ctrl+C
 * while waiting. Block checks every 100 ms for completion and for those keys. The static
 * m_currentTask points at the most recently constructed executor until that executor is disposed.
 */
using System;
using System.Security.Permissions;
using System.Threading;
using ZalriLio.Shared.Utils.ProgressTasks;

namespace ZalriLio.Shared.Utils.CommandLine {
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    public class ConsoleProgressTaskExecutor : SimpleProgressTaskExecutor {
        /// <summary>
        /// Every constructor call overwrites this field and any Dispose clears it, so with two live
        /// executors, disposing either one leaves it null.
        /// </summary>
        private static ConsoleProgressTaskExecutor m_currentTask;

        public ConsoleProgressTaskExecutor() {
            m_currentTask = this;
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                m_currentTask = null;
            }
            base.Dispose(disposing);
        }

        public override bool BlockOnRun {
            get {
                return base.BlockOnRun;
            }
            // The setter always throws, so the blocking behaviour stays as the base class sets it.
            set {
                // Allow it only to block on completion
                throw new NotImplementedException();
            }
        }

        protected override void Block() {
            // If ConsoleKeyboard cannot read or set the console mode, its constructor throws and
            // the catch waits without keyboard checks. An exception inside the loop first disposes
            // the keyboard, which restores the mode.
            try {
                using (ConsoleKeyboard keyboard = new ConsoleKeyboard()) {
                    while (!HaveAllTasksCompleted()) {
                        // Cancelling does not end the loop. It keeps waiting until the tasks
                        // report completion.
                        if (keyboard.HasEscapeOrCtrlCBeenHit()) {
                            CancelOperation();
                        }
                        Thread.Sleep(100);
                    }
                }
            } catch (Exception) {
                // if we couldn't access the console for any reason, disable the
                // keyboard calls, and just wait for task to complete
                while (!HaveAllTasksCompleted()) {
                    Thread.Sleep(100);
                }
            }
        }

        protected override void OutputTaskName(string name) {
            Logger.Log(name);
        }

        protected override void TaskUpdateProgressBarPrivate(object sender, StatusEventArgs e) {
            // Messages that are just "." never reach the base progress display.
            if (e.Message != ".") {
                base.TaskUpdateProgressBarPrivate(sender, e);
            }
        }
    }
}
