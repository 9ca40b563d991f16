using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.Compare.CommonUI.Shared.Services.Progress
{
    /// <summary>
    /// Splits one job into named stages, each with a weight. Every stage gets its own
    /// IProgress&lt;PercentDone&gt;; each report on a stage sends the whole job's state (the bar is
    /// the weighted sum of the stages' percents) to the dialog's progress.
    /// </summary>
    public class StagedProgressBuilder
    {
        private readonly IProgress<ProgressDialogProgressInfo> m_Progress;
        private readonly string m_Title;
        private readonly List<Stage> m_Stages = new List<Stage>();
        private readonly object m_Lock = new object();

        public StagedProgressBuilder(IProgress<ProgressDialogProgressInfo> progress, string title)
        {
            m_Progress = progress;
            m_Title = title;
        }

        public IProgress<PercentDone> AddTask(string name, int weight = 1)
        {
            return InsertTaskAt(m_Stages.Count, name, weight);
        }

        public IProgress<PercentDone> InsertTaskAt(int index, string name, int weight = 1)
        {
            var stage = new Stage(this, name, weight);
            lock (m_Lock)
            {
                m_Stages.Insert(index, stage);
            }
            return stage;
        }

        private void Update(Stage stage, PercentDone value)
        {
            ProgressDialogProgressInfo info;
            lock (m_Lock)
            {
                stage.Percent = Math.Max(0, Math.Min(100, value.Percent));
                stage.Message = value.Message;
                stage.Failed = value.Error != null;
                var total = m_Stages.Sum(s => s.Weight) * 100;
                var completed = m_Stages.Sum(s => s.Weight * s.Percent);
                info = new ProgressDialogProgressInfo(m_Title, completed, total,
                    m_Stages.Select(s => new ProgressDialogSubTaskInfo(s.Name, s.Message, s.Started && s.Percent < 100 && !s.Failed, s.Percent >= 100, s.Failed)).ToList());
            }
            m_Progress.Report(info);
        }

        private sealed class Stage : IProgress<PercentDone>
        {
            private readonly StagedProgressBuilder m_Owner;

            public Stage(StagedProgressBuilder owner, string name, int weight)
            {
                m_Owner = owner;
                Name = name;
                Weight = weight;
            }

            public string Name { get; }

            public int Weight { get; }

            public int Percent { get; set; }

            public string Message { get; set; } = string.Empty;

            public bool Failed { get; set; }

            public bool Started { get; private set; }

            public void Report(PercentDone value)
            {
                Started = true;
                m_Owner.Update(this, value);
            }
        }
    }
}
