/*
 * Turns raw MSI tick counts and action captions into progress updates for the caller's callback.
 * The percent comes from completed over estimated ticks and can only rise. An update is sent only
 * when the caption changes or the percent grows, so repeated MSI messages don't flood the
 * callback. Errors are pushed straight through and also raised as MsiErrorOccurred.
 */
using System;
using ZalriLio.Installer.Logging;
using ZalriLio.Installer.Model.Interfaces.Actions;

namespace ZalriLio.Installer.Adapter
{
    public class MsiProgressReporter
    {
        static readonly ILog s_Log = LogManager.GetLogger("MsiProgressReporter");
        readonly Action<UpdateProgressEventArgs> m_UpdateProgress;
        int m_CompletedTicksOnProgressBar;
        string m_Description = string.Empty;
        int m_EstimatedTicksOnProgressBar;
        /// <summary>
        /// Starts null while m_Description starts empty, so the first Report always sends an
        /// update.
        /// </summary>
        string m_LastDescription;
        double m_LastProgressPercent;
        double m_ProgressPercent;

        public MsiProgressReporter(Action<UpdateProgressEventArgs> updateProgress)
        {
            m_UpdateProgress = updateProgress;
        }

        double ProgressPercent
        {
            get { return m_ProgressPercent; }
            set
            {
                // Ignores any value that is not higher, so Start's 0 and a reset through
                // SetEstimatedTicks never move the bar back.
                if (value > m_ProgressPercent)
                {
                    m_ProgressPercent = value;
                }
            }
        }

        public event Action<string> MsiErrorOccurred;

        public void Error(string message)
        {
            // Sent directly, bypassing Report's change check and leaving the last-reported values
            // untouched.
            m_UpdateProgress(new UpdateProgressEventArgs {Description = "Error: " + message, ProgressPercent = m_ProgressPercent});
            OnMsiError(message);
        }

        public void Start()
        {
            ProgressPercent = 0;
            Report();
        }

        public void Finish()
        {
            ProgressPercent = 100;
            Report();
        }

        public void SetEstimatedTicks(int estimatedTicks)
        {
            m_EstimatedTicksOnProgressBar = estimatedTicks;
            // Completed ticks restart at zero, but the percent keeps its previous high value until
            // new ticks exceed it.
            m_CompletedTicksOnProgressBar = 0;
            RecalculateProgress();
            Report();
        }

        public void IncrementEstimatedTicks(int additionalTicks)
        {
            m_EstimatedTicksOnProgressBar += additionalTicks;
            RecalculateProgress();
            Report();
        }

        public void IncrementCompletedTicks(int additionalTicks)
        {
            m_CompletedTicksOnProgressBar += additionalTicks;
            RecalculateProgress();
            Report();
        }

        public void ReportCaption(string caption)
        {
            s_Log.Info("Updating description: " + caption);
            m_Description = caption;
            Report();
        }

        protected virtual void OnMsiError(string obj)
        {
            MsiErrorOccurred?.Invoke(obj);
        }

        void Report()
        {
            if (!(m_Description != m_LastDescription || m_ProgressPercent > m_LastProgressPercent))
            {
                return;
            }

            m_UpdateProgress(new UpdateProgressEventArgs {Description = m_Description, ProgressPercent = ProgressPercent});
            m_LastDescription = m_Description;
            m_LastProgressPercent = m_ProgressPercent;
        }

        void RecalculateProgress()
        {
            // Nothing changes while either count is zero or completed exceeds estimated; for
            // example, 250 of 1000 ticks gives 25, while 1200 of 1000 leaves the percent as it
            // was.
            if (m_EstimatedTicksOnProgressBar > 0 &&
                m_CompletedTicksOnProgressBar > 0 &&
                m_EstimatedTicksOnProgressBar >= m_CompletedTicksOnProgressBar)
            {
                ProgressPercent = 100.0 * m_CompletedTicksOnProgressBar / m_EstimatedTicksOnProgressBar;
            }
        }
    }
}
