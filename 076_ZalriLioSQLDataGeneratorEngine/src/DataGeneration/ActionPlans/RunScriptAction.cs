/*
 * Action for a script stored in the project. It keeps the script text and builds its title from
 * the script order and name.
 */
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Text;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans
{
    public class RunScriptAction : RunAction
    {
        public RunScriptAction(bool preScript, SQLScript sqlScript, int scriptOrder)
            : base(preScript, sqlScript.Name, scriptOrder)
        {
            Script = sqlScript.Script;
            m_Title = string.Format(ActionPlanMessages.RunScriptTitle, m_ScriptOrder, sqlScript.Name);
            // A named script gets a message quoting its name, and an empty name falls back to the
            // resource message.
            m_Message = sqlScript.Name.Length > 0 ? $"Executing '{sqlScript.Name}'" : string.Format(ActionPlanMessages.RunScriptMessage);
        }

        public string Script { get; }
    }
}
