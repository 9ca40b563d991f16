/*
 * Tracks loading progress for several loadable candidates at once and merges it into the three
 * properties the popup binds to. A candidate must first be registered with
 * ShowMessagesFromCandidate. ShowMessage then updates that candidate's entry and redraws the
 * merged view. ShouldCloseMessagesFromDatabase unregisters a candidate and tells the caller when
 * none are left. The cancel command asks each registered candidate to cancel, and that leads back
 * into ShouldCloseMessagesFromDatabase.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using System.Windows.Input;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.TaskExecuter.ViewModels
{
    public class LoadingProgressPopupViewModel : ViewModelBase, ILoadingProgressPopupViewModel
    {
        /// <summary>
        /// Progress for each candidate. A key exists only between registration and closing.
        /// </summary>
        private readonly Dictionary<ILoadableCandidate, CandidateProgress> _candidateList = new Dictionary<ILoadableCandidate, CandidateProgress>();

        public LoadingProgressPopupViewModel()
        {
            CancelCommand = new RelayCommand(DoCancelCommand);
        }

        /// <summary>
        /// For an unregistered sender, the update is ignored and false is returned. The sender must
        /// also implement ICandidate, or the cast throws. A null message keeps the previous text
        /// and a negative percentage keeps the previous value. Values above 100 are clamped, so 150
        /// becomes 100.
        /// </summary>
        public bool ShowMessage(ILoadableCandidate sender, int percentage, string message)
        {
            if (_candidateList.TryGetValue(sender, out var progress))
            {
                var candidate = (ICandidate)sender;
                progress.Title = candidate.Name;
                if (message != null)
                {
                    progress.Message = message;
                }
                if (percentage >= 0)
                {
                    progress.PercentageComplete = percentage <= 100 ? percentage : 100;
                }
                DisplayMessage(sender);
                return true;
            }
            return false;
        }

        private void DisplayMessage(ILoadableCandidate candidate)
        {
            if (_candidateList.TryGetValue(candidate, out var progress))
            {
                // Only candidates past 0% are counted. With two started at 40 and 80,
                // CandidateName joins both titles with a comma and the bar shows 60. With none
                // started, the name is empty and the caller's own entry supplies the message and
                // the value.
                var startedCandidates = _candidateList.Values.Where(x => x.PercentageComplete > 0).ToList();
                progress = startedCandidates.FirstOrDefault() ?? progress;
                CandidateName = string.Join(", ", startedCandidates.Select(x => x.Title).ToArray());
                Message = progress.Message;
                ProgressBarValue = startedCandidates.Count > 1
                    ? startedCandidates.Sum(x => x.PercentageComplete) / startedCandidates.Count
                    : progress.PercentageComplete;
            }
        }

        private void DoCancelCommand()
        {
            ErrorReporterWithUI.Do(() =>
            {
                // CancelLoad ultimately triggers a call from the engine job to ShouldCloseMessagesFromDatabase (below),
                // so we take a copy of the keys before actioning the cancellation.
                var messages = _candidateList.Keys.ToList();
                foreach (var candidate in messages)
                {
                    candidate.CancelLoad();
                }
            });
        }

        class CandidateProgress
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

        private static readonly ILog _log = LogService.GetLogger();
        public ICommand CancelCommand { get; private set; }

        private string _candidateName;

        public string CandidateName
        {
            get { return _candidateName; }
            set { SetField(ref _candidateName, value, nameof(CandidateName)); }
        }

        private string _message;

        public string Message
        {
            get { return _message; }
            set { SetField(ref _message, value, nameof(Message)); }
        }

        private int _progressBarValue;

        public int ProgressBarValue
        {
            get { return _progressBarValue; }
            set { SetField(ref _progressBarValue, value, nameof(ProgressBarValue)); }
        }

        /// <summary>
        /// Returns true only when the removed candidate was the last one, which signals that the
        /// popup can close. Otherwise the remaining candidates are redisplayed and false is
        /// returned, as it also is for an unknown candidate.
        /// </summary>
        public bool ShouldCloseMessagesFromDatabase(ILoadableCandidate candidate)
        {
            _log.Debug("Closing messages for " + candidate?.ToString());
            if (_candidateList.ContainsKey(candidate))
            {
                _candidateList.Remove(candidate);
                if (_candidateList.Count > 0)
                {
                    DisplayMessage(_candidateList.Keys.First());
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Registering the same candidate twice keeps its existing progress instead of resetting
        /// it.
        /// </summary>
        public void ShowMessagesFromCandidate(ILoadableCandidate candidate)
        {
            if (!_candidateList.ContainsKey(candidate))
                _candidateList[candidate] = new CandidateProgress();
        }
    }
}
