/*
 * Action for an external script file. It keeps the file name, builds its title from the script
 * order and name, and builds its message from the file name.
 */
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Text;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans
{
    public class RunFileAction : RunAction
    {
        public RunFileAction(bool preScript, SQLScript sqlScript, int scriptOrder)
            : base(preScript, sqlScript.Name, scriptOrder)
        {
            FileName = sqlScript.FileName;
            m_Title = string.Format(ActionPlanMessages.RunFileTitle, m_ScriptOrder, sqlScript.Name);
            m_Message = string.Format(ActionPlanMessages.RunFileMessage, FileName);
        }

        public string FileName { get; }
    }
}
