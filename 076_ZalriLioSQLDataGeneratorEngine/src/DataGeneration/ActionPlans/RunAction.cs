/*
 * Base for pre- and post-script actions. It stores whether the script is a pre-script, its name
 * and its one-based order, and reports PreScript or PostScript as its action type.
 */
namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans
{
    /// <summary>
    /// A base action for running scripts.
    /// </summary>
    public abstract class RunAction : Action
    {
        protected bool m_PreScript;
        protected string m_ScriptName;
        protected int m_ScriptOrder;

        protected RunAction(bool preScript, string scriptName, int scriptOrder)
        {
            m_PreScript = preScript;
            m_ScriptName = scriptName;
            m_ScriptOrder = scriptOrder;
        }
        
        #region Properties

        public override string TableName
        {
            // Scripts belong to no table, so the table name is always empty.
            get { return string.Empty; }
        }

        public int ScriptOrder
        {
            get { return m_ScriptOrder; }
        }

        public string ScriptName
        {
            get { return m_ScriptName; }
        }

        public override ActionType TypeOfAction
        {
            get
            {
                if (m_PreScript)
                {
                    return ActionType.PreScript;
                }
                return ActionType.PostScript;
            }
        }

        #endregion
    }
}
