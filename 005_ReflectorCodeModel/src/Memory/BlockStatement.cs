/*
 * Models a statement block as a lazily created statement list. ToString prints the statements
 * between braces, indenting every line of each statement's text by one tab, and shows a
 * placeholder line for null entries. Equals compares the statements pairwise in order.
 * StartIlOffset starts from the base Statement offset and may replace it with an offset taken from
 * the statements.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
namespace Reflector.CodeModel.Memory {
	public class BlockStatement : Statement, IBlockStatement, IHasIlOffset {
		private IStatementCollection statements;

		public IStatementCollection Statements {
			get {
				if (this.statements == null) {
					this.statements = new StatementCollection();
				}
				return this.statements;
			}
		}

		public override bool Equals(object obj) {
			if ((object) this == obj) {
				return true;
			}
			IBlockStatement blockStatement = obj as IBlockStatement;
			if (blockStatement != null) {
				if (this.Statements.Count != blockStatement.Statements.Count) {
					return false;
				}
				for (int i = 0; i < this.Statements.Count; i++) {
					if (!this.Statements[i].Equals(blockStatement.Statements[i])) {
						return false;
					}
				}
				return true;
			}
			return false;
		}

		public override int GetHashCode() {
			return this.Statements.GetHashCode();
		}

		public override string ToString() {
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture)) {
				writer.WriteLine("{");
				// Null entries are allowed in the list; they print as a comment line instead of
				// throwing.
				foreach (IStatement statement in this.Statements) {
					if (statement == null) {
						writer.Write("\t// [ NULL STATEMENT ]");
						writer.WriteLine();
						continue;
					}
					// Splitting the nested text line by line gives multi-line statements such as
					// nested blocks one tab per line, so nesting depth shows as accumulated tabs.
					StringReader reader2 = new StringReader(statement.ToString());
					try {
						// Peek returns -1 once the reader is exhausted, which ends the loop.
						while (reader2.Peek() != -1) {
							writer.WriteLine("\t" + reader2.ReadLine());
						}
					} finally {
						if (reader2 != null) {
							((IDisposable) reader2).Dispose();
						}
					}
				}
				writer.Write("}");
				writer.WriteLine();
				return writer.ToString();
			}
		}

		public override int StartIlOffset {
			get {
				int offset = base.StartIlOffset;

				// Reads the field rather than the property, so computing the offset never creates
				// an empty collection; a block with no statements returns the base offset.
				if (statements != null && statements.Count > 0) {
					foreach (IStatement statement in statements) {
						if (statement != null) {
							int stmtOffset = statement.StartIlOffset;
							if (stmtOffset >= 0) {
								if (offset < 0 || stmtOffset < offset) {
									offset = stmtOffset;
									break;
								}
							}
						}
					}
				}

				return offset;
			}
		}
	}
}
