using System.IO;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Variables;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    /// <summary>
    /// Follows the one scalar variable a script declares and assigns before passing it to
    /// sp_addextendedproperty: DECLARE gives its name and type, SET or SELECT its value. The last
    /// declaration and assignment read are the ones kept.
    /// </summary>
    internal sealed class VariableFromFolderFactory
    {
        private readonly NodeIgnorer m_NodeIgnorer;
        private readonly FileInfo m_FileInfo;
        private readonly SQLVersion m_ServerMajorVersion;

        public VariableFromFolderFactory(NodeIgnorer nodeIgnorer, FileInfo fileInfo, SQLVersion serverMajorVersion)
        {
            m_NodeIgnorer = nodeIgnorer;
            m_FileInfo = fileInfo;
            m_ServerMajorVersion = serverMajorVersion;
        }

        public string DeclareVariableName { get; private set; }
        public object DeclareVariableValue { get; private set; }
        public int DeclareVariableScale { get; private set; }
        public int DeclareVariableWidth { get; private set; }
        public string DeclareVariableTypeName { get; private set; }
        public SqlType DeclareVariableType { get; private set; }
        public ScriptSource DeclareVariableSource { get; private set; }
        public ScriptSource AssignVariableSource { get; private set; }

        public void ProcessNodeDeclareVariable(Element node)
        {
            foreach (Element child in node.GetChildren())
            {
                var variable = child as DeclareVariable;
                if (variable == null || variable.VariableType != VariableType.Scalar || variable.DataType == null)
                    continue;
                DeclareVariableName = variable.VariableName;
                DeclareVariableTypeName = variable.DataType.Name.Object.ToLowerInvariant();
                DeclareVariableType = Datatype.GetSqlType(DeclareVariableTypeName, m_ServerMajorVersion >= SQLVersion.SQL2008);
                DeclareVariableWidth = variable.DataType.Length;
                DeclareVariableScale = variable.DataType.Parameters != null && variable.DataType.Parameters.HasScale ? variable.DataType.Parameters.Scale : 0;
                DeclareVariableValue = null;
                DeclareVariableSource = new ScriptSource(m_FileInfo, node.TreeStart, node.TreeEnd);
                AssignVariableSource = null;
                return;
            }
            m_NodeIgnorer.IgnoreNode(node);
        }

        public void ProcessNodeSelectVariable(Element node)
        {
            ProcessAssignment(node);
        }

        public void ProcessNodeSetVariable(Element node)
        {
            ProcessAssignment(node);
        }

        private void ProcessAssignment(Element node)
        {
            if (DeclareVariableName == null)
            {
                m_NodeIgnorer.IgnoreNode(node);
                return;
            }
            ScriptSource assignSource;
            object value;
            new VariableAssignmentFromFolderFactory().ProcessVariableAssignment(node, out assignSource, out value, DeclareVariableName, DeclareVariableType, m_FileInfo);
            if (assignSource == null)
            {
                m_NodeIgnorer.IgnoreNode(node);
                return;
            }
            AssignVariableSource = assignSource;
            DeclareVariableValue = value;
        }
    }
}
