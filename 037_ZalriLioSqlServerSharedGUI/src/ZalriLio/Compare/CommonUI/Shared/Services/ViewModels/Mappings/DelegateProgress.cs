using System;

namespace ZalriLio.Compare.CommonUI.Shared.Services.ViewModels.Mappings
{
    /// <summary>Hands each report to a delegate on the reporting thread.</summary>
    public class DelegateProgress<T> : IProgress<T>
    {
        private readonly Action<T> m_Report;

        public DelegateProgress(Action<T> report)
        {
            m_Report = report;
        }

        public void Report(T value)
        {
            m_Report(value);
        }
    }
}
