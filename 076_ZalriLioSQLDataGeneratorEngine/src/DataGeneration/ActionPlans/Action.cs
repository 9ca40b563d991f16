using ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans
{
    public enum ActionType
    {
        PreScript,
        PostScript,
        Count,
        Delete,
        Generation,
        CreateDatabase
    }
    /// <summary>
    /// Base type for every step in an action plan. Subclasses supply the table name and action
    /// type, and set the title and message.
    /// </summary>
    public abstract class Action
    {
        protected readonly SDGMessages m_SDGMessages = new SDGMessages();
        protected string m_Message;
        protected string m_Title;
        protected ActionType m_TypeOfAction;

        public abstract string TableName { get; }
        public string Title
        {
            get { return m_Title; }
        }

        public string Message
        {
            get { return m_Message; }
        }

        /// <summary>
        /// These are shown in the wizard, but not in the grid, the grid can only show one
        /// error per action.
        /// </summary>
        public SDGMessages SDGMessages
        {
            get { return m_SDGMessages; }
        }

        /// <summary>
        /// Subclasses must return a fixed value, because grid grouping and sorting read it.
        /// </summary>
        public abstract ActionType TypeOfAction { get; }

        /// <summary>
        /// The grid takes action types in a certain order, so we expose this for use with the XtraGrid.
        /// Database creation is grouped first, then Pre-Scripts, Deletes, Counts and Generation, then Post-scripts,
        /// and anything else is grouped last.
        /// </summary>
        public int ActionTypeGroupSortingForDevExpress  {
            // Count and Generation share group 3, so count actions sort among the generate actions
            // that depend on them. Any value not listed lands in group 5.
            get { 
                switch (TypeOfAction) {
                        case ActionType.CreateDatabase:
                            return 0;
                        case ActionType.PreScript:
                            return 1;
                        case ActionType.Delete:
                            return 2;
                        case ActionType.Count:
                            return 3;
                        case ActionType.Generation:
                            return 3;
                        case ActionType.PostScript:
                            return 4;
                        default: 
                            return 5;
                        }   
                }
        }
    }
}
