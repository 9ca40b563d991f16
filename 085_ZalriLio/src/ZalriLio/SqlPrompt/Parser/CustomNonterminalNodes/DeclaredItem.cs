/*
 * Builds a variable candidate for one declared item and registers with the enclosing Batch. Init
 * picks the shape. A scalardatatype child that resolves to a table-valued type gives a table
 * variable whose columns are copied from the type. Any other scalardatatype gives a scalar
 * variable. A tabletypedefinition child gives a table variable built from its column definitions.
 * GetCandidate re-runs Init each time, while the Candidate property returns the last result
 * without rebuilding.
 */
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes;

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes
{
	public class DeclaredItem : NonTerminalNode, IRuntimeCandidateSource
	{
		private ICandidate candidate;
		public ICandidate Candidate
		{
			get {return candidate;}
		}

		public DeclaredItem(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
			: base(nt, parent, parentState, grammar)
		{
			var batch = NodeProcessor.GetAncestorOfType<Batch>(this);
			if (batch != null) { batch.RegisterSource(this); }
		}

		public void Init()
		{
			if (LastChild == null) return; //Not parsed yet, let's get another couple of letters under our belt
			//Name is leftmost sibling of last child
			ITreeNode name = NodeProcessor.LeftMostSibling(LastChild);

			ScalarDataTypeNode dataTypeNode = ChildByName("scalardatatype") as ScalarDataTypeNode;
			if (dataTypeNode != null)
			{
				IDataType resolvedDataType = null;
				short length = -1;
				resolvedDataType = dataTypeNode.GetDataType(out length);
				// A type that is not table-valued, including a null resolved type, gives a scalar
				// candidate carrying the text length.
				if (resolvedDataType != null && resolvedDataType.IsTableValued)
				{
					// The variable name is the last child of the name node.
					Parser_Candidates.TableValuedVariableCandidate var = new Parser_Candidates.TableValuedVariableCandidate(name.LastChild.ToString());
					ITableDataType tableType = resolvedDataType as ITableDataType;
					// A table-valued type that is not an ITableDataType leaves any earlier
					// candidate unchanged.
					if (tableType == null) return;
					foreach (IColumnCandidate col in tableType.Columns)
					{
						var.AddColumn(col);
					}
					candidate = var;
				}
				else
					candidate = new Parser_Candidates.ScalarVariableCandidate(name.LastChild.ToString(), resolvedDataType as IScalarDataType, length);
				return;
			}
			// This is reached only when there is no scalardatatype child.
			ITreeNode tableTypeDefinitionNode = ChildByName("tabletypedefinition");
			if (tableTypeDefinitionNode != null)
			{
				var var = new Parser_Candidates.TableValuedVariableCandidate(name.LastChild.ToString());
				short i = short.MaxValue;

				foreach (DeclareColumnDefinitionNode colDefNode in tableTypeDefinitionNode.Walk<DeclareColumnDefinitionNode>())
				{
					Parser_Candidates.ScriptedColumnCandidate col = colDefNode.GetColumn(var);
					if (col != null)
					{
						// Indexes descend from short.MaxValue, so three valid columns get 32767,
						// 32766 and 32765. Definitions that return null use no index.
						col.ColumnIndex = i--;
						var.AddColumn(col);
					}
				}
				candidate = var;
			}
		}
		public ICandidate GetCandidate()
		{
			Init();
			return candidate;
		}
	}
}
