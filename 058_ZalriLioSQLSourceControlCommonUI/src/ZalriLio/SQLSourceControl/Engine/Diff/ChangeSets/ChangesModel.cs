using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Diff.ChangeSets
{
    /// <summary>
    /// The changes of one fetched change set; a selection ticks them in that change set through the
    /// mapper (written from the callers).
    /// </summary>
    internal sealed class ChangesModel : IChangesModel
    {
        private readonly IToCommitChangeSet m_ChangeSet;
        private readonly IChangeSetMapper m_ChangeSetMapper;

        public ChangesModel(IToCommitChangeSet changeSet, IChangeSetMapper changeSetMapper)
        {
            m_ChangeSet = changeSet;
            m_ChangeSetMapper = changeSetMapper;
        }

        public SimpleChanges SimpleChanges => new SimpleChanges(m_ChangeSet.Changes.Select(d => new SimpleChange(d)));

        public void OnSelectionChanged(IEnumerable<SelectionStateDataModel> changedItems)
        {
            var chosen = m_ChangeSet.Changes.Where(d => d.Selected).Select(SimpleChange.IdOf).ToList();
            foreach (var item in changedItems)
            {
                chosen.Remove(item.Id);
                if (item.Selected)
                    chosen.Add(item.Id);
            }

            m_ChangeSetMapper.MapStateToEngineChanges(chosen.Select(id => new VcsTaskModel { Id = id }), m_ChangeSet.Changes);
        }
    }
}
