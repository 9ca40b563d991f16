/*
 * Tracks loading progress for several candidates and publishes a combined name list, message and
 * progress value through change-notifying properties. A candidate must first be registered with
 * ShowMessagesFromCandidate. ShowMessage then updates its entry and calls DisplayMessage to
 * recompute the shown values. ShouldCloseMessagesFromDatabase removes the entry, redisplays from
 * one that remains, and reports true only when none are left. The cancel command asks every
 * registered candidate to cancel its load.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using log4net;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.UI;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.TaskExecuter.ViewModels
{
    public class LoadingProgressPopupViewModel : ViewModelBase, ILoadingProgressPopupViewModel
    {
        private static readonly ILog s_Log = LogService.GetLogger(typeof(LoadingProgressPopupViewModel));

        public ICommand CancelCommand { get; private set; }
        private string _candidateName;

        public string CandidateName
        {
            get => _candidateName;
            set => SetField(ref _candidateName, value, "CandidateName");
        }

        private string _message;

        public string Message
        {
            get => _message;
            set => SetField(ref _message, value, "Message");
        }

        private int _progressBarValue;

        public int ProgressBarValue
        {
            get => _progressBarValue;
            set => SetField(ref _progressBarValue, value, "ProgressBarValue");
        }

        /// <summary>
        /// Progress for each registered candidate; entries are added only by
        /// ShowMessagesFromCandidate and removed only by ShouldCloseMessagesFromDatabase.
        /// </summary>
        private readonly Dictionary<ILoadableCandidate, CandidateProgress> _candidateList = new Dictionary<ILoadableCandidate, CandidateProgress>();

        public LoadingProgressPopupViewModel()
        {
            CancelCommand = new RelayCommand(DoCancelCommand);
        }

        private class CandidateProgress
        {
            public string Message { get; set; }
            public string Title { get; set; }
            public int PercentageComplete { get; set; }

            public CandidateProgress()
            {
                PercentageComplete = 0;
                Message = string.Empty;
                Title = string.Empty;
            }
        }

        public bool ShowMessage(ILoadableCandidate sender, int percentage, string message)
        {
            // Senders that were never registered are ignored and reported with false.
            if (!_candidateList.TryGetValue(sender, out var candidateProgress)) return false;

            // The cast throws InvalidCastException if the sender does not also implement
            // ICandidate.
            var candidate = (ICandidate) sender;
            candidateProgress.Title = candidate.Name;

            // A null message keeps the previous one.
            if (message != null)
            {
                candidateProgress.Message = message;
            }

            // A negative percentage leaves the stored value unchanged, and values above 100 are
            // clamped, so 150 is stored as 100.
            if (percentage >= 0)
            {
                if (percentage <= 100)
                {
                    candidateProgress.PercentageComplete = percentage;
                }
                else
                {
                    candidateProgress.PercentageComplete = 100;
                }
            }

            DisplayMessage(sender);
            return true;
        }

        private void DisplayMessage(ILoadableCandidate candidate)
        {
            if (!_candidateList.TryGetValue(candidate, out var candidateProgress))
                return;

            // Only candidates that have reported progress above zero appear in the name list and
            // the average. If none has, the names are empty and the sender's own message and
            // percentage are shown.
            var candidateNotLoadedList = _candidateList.Values.Where(x => x.PercentageComplete > 0).ToList();
            candidateProgress = candidateNotLoadedList.FirstOrDefault() ?? candidateProgress;

            string candidateNames = string.Join(", ", candidateNotLoadedList.Select(x => x.Title).ToArray());

            CandidateName = candidateNames;
            Message = candidateProgress.Message;
            // This is an integer average over the reporting candidates: for example, 40 and 71
            // give 111 / 2 = 55. With a single candidate, its own value is shown.
            ProgressBarValue = candidateNotLoadedList.Count > 1
                ? candidateNotLoadedList.Sum(x => x.PercentageComplete) / candidateNotLoadedList.Count
                : candidateProgress.PercentageComplete;
        }

        private void DoCancelCommand()
        {
           ErrorReporter.Do(() =>
            {
                // Iterates a copy of the keys, so the dictionary may change during CancelLoad
                // without breaking the loop.
                foreach (var candidate in _candidateList.Keys.ToList())
                    candidate.CancelLoad();
            });
        }

        public bool ShouldCloseMessagesFromDatabase(ILoadableCandidate candidate)
        {
            s_Log.Debug("Closing messages for " + candidate);
            if (!_candidateList.ContainsKey(candidate))
                return false;

            _candidateList.Remove(candidate);

            // When entries remain, the first key in the dictionary's enumeration order drives the
            // redisplay. Its message is used only if no candidate has progress above zero.
            if (_candidateList.Count > 0)
            {
                using (var enumerator = _candidateList.Keys.GetEnumerator())
                {
                    enumerator.MoveNext();
                    DisplayMessage(enumerator.Current);
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        public void ShowMessagesFromCandidate(ILoadableCandidate candidate)
        {
            if (!_candidateList.ContainsKey(candidate))
            {
                // Registering the same candidate again keeps its existing progress.
                _candidateList[candidate] = new CandidateProgress();
            }
        }
    }
}
