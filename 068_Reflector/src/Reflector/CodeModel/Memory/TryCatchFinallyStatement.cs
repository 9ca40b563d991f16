/*
 * Models a try statement in an in-memory code model, with a try block, a list of catch clauses, a
 * finally block and a fault block. Equals compares the try, finally and fault blocks and then the
 * catch clauses in order. GetHashCode uses only the try block, which keeps it in line with Equals.
 * ToString builds a text form from resource strings. StartIlOffset picks the earliest known IL
 * offset from the statement and its parts.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Reflector.CodeModel.Memory
{
    public class TryCatchFinallyStatement : Statement, ITryCatchFinallyStatement
    {
        private IBlockStatement tryBlock;
        private ICatchClauseCollection catchClauses;
        private IBlockStatement finallyBlock;
        private IBlockStatement faultBlock;

        public IBlockStatement Try
        {
            get { return this.tryBlock; }
            // Assigns only when the new block is a different reference; the result is the same as
            // a plain assignment.
            set { if (this.tryBlock != value) this.tryBlock = value; }
        }

        public ICatchClauseCollection CatchClauses
        {
            get 
            { 
                // Reading this property creates an empty collection, so it never returns null;
                // StartIlOffset reads the field directly and so creates nothing.
                if (this.catchClauses == null) 
                    this.catchClauses = new CatchClauseCollection(); 
                return this.catchClauses; 
            }
        }

        public IBlockStatement Finally
        {
            get { return this.finallyBlock; }
            set { if (this.finallyBlock != value) this.finallyBlock = value; }
        }

        public IBlockStatement Fault
        {
            get { return this.faultBlock; }
            set { if (this.faultBlock != value) this.faultBlock = value; }
        }

        public override bool Equals(object obj) 
        {
            if (this == obj)
                return true;

            ITryCatchFinallyStatement statement = obj as ITryCatchFinallyStatement;
            if (statement != null)
            {
                // Try, Finally and Fault are dereferenced here, so all three must be set on this
                // instance before it is compared.
                if (!this.Try.Equals(statement.Try))
                    return false;
                
                if (!this.Finally.Equals(statement.Finally))
                    return false;
                
                if (!this.Fault.Equals(statement.Fault))
                    return false;
                
                // The counts are checked first so that the loop below can index the other
                // collection without running past its end.
                if (this.CatchClauses.Count != statement.CatchClauses.Count)
                    return false;
                
                // Clauses are compared by position, so the same clauses in a different order make
                // the statements unequal.
                for (int catchClauseIndex = 0; catchClauseIndex < this.CatchClauses.Count; catchClauseIndex ++)
                {
                    ICatchClause catchClause = this.CatchClauses[catchClauseIndex];
                    if (!catchClause.Equals(statement.CatchClauses[catchClauseIndex]))
                        return false;
                }

                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Statements that are equal have equal Try blocks, so hashing on Try alone still
            // matches Equals.
            return this.Try.GetHashCode();
        }


        public override string ToString()
        {
            using (StringWriter writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
                writer.Write(Resources.Try);
                writer.WriteLine();
                writer.Write(this.Try.ToString());

                foreach (ICatchClause catchClause in this.CatchClauses)
                {
                    writer.Write(Resources.CatchClause);
                    writer.Write(Resources.SpaceDeclaration);
                    writer.Write(catchClause.Variable.ToString());
                    writer.WriteLine();
                    writer.Write(catchClause.Body.ToString());
                }

                // The fault section is written only when the fault block has statements, but Fault
                // must still be set.
                if (this.Fault.Statements.Count > 0)
                {
                    writer.Write(Resources.Fault);
                    writer.WriteLine();
                    writer.Write(this.Fault.ToString());
                }

                // && binds tighter than ||, so finally is written when it has statements, or when
                // there are no fault statements and no catch clauses; a bare try with all blocks
                // empty still prints "finally" and an empty block.
                if (this.Finally.Statements.Count > 0 || this.Fault.Statements.Count == 0 && this.CatchClauses.Count == 0)
                {
                    writer.Write(Resources.Finally);
                    writer.WriteLine();
                    writer.Write(this.Finally.ToString());
                }

				return writer.ToString();
			} 
        }

		public override int StartIlOffset
		{
			get
			{
				// A negative offset means unknown; the base offset is the starting candidate.
				int start = base.StartIlOffset;
				
				// With a try block whose offset is known, its offset is used and the method returns at once,
				// without looking at catch clauses, finally or fault.
				if (this.tryBlock != null && this.tryBlock.StartIlOffset >= 0)
				{
					int tryStart = this.tryBlock.StartIlOffset;
					if (tryStart >= 0 && (start < 0 || tryStart < start))
						start = tryStart;
					return start;
				}
				else
				{
					// Finally and fault are examined only when the try block has no known offset.
					if (this.finallyBlock != null)
					{
						int finallyStart = this.finallyBlock.StartIlOffset;
						if (finallyStart >= 0 && (start < 0 || finallyStart < start))
							start = finallyStart;
					}

					if (this.faultBlock != null)
					{
						int faultStart = this.faultBlock.StartIlOffset;
						if (faultStart >= 0 && (start < 0 || faultStart < start))
							start = faultStart;
					}
				}

				// This loop is reached only through the else path, because the try branch has
				// already returned.
				if (this.catchClauses != null)
				{
					foreach (ICatchClause clause in this.catchClauses)
					{
						// A clause with a filter condition is measured from that condition;
						// otherwise it is measured from its body.
						int clauseStart = (clause.Condition != null) ? clause.Condition.StartIlOffset : clause.Body.StartIlOffset;
						// A candidate replaces start only if it is known and start is unknown or
						// larger; for example, base -1, finally 40 and catch condition 12 give 12.
						if (clauseStart >= 0 && (start < 0 || clauseStart < start))
							start = clauseStart;
					}
				}

				return start;
			}
		}
	}
}
