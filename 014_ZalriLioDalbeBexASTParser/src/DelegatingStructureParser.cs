/*
 * Wraps another structure parser so its parsing and lookahead calls run through a caller-supplied
 * dispatch action, while the option setters, Errors, ClearErrors and getAST reach the wrapped
 * parser directly. LA and LT use DispatchAndReturn to carry their value back out.
 */
using System;
using System.Collections.Generic;
using antlr;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class DelegatingStructureParser : IStructureParser
    {
        /// <summary>
        /// Receives each forwarded call as an Action and decides how it runs; the value-returning
        /// calls need it to have run the action before it returns.
        /// </summary>
        private readonly Action<Action> m_Dispatch;
        private readonly IStructureParser m_Underlying;

        public DelegatingStructureParser(IStructureParser underlying, Action<Action> dispatch)
        {
            m_Underlying = underlying;
            m_Dispatch = dispatch;
        }

        public bool ObjectsOnly
        {
            set => m_Underlying.ObjectsOnly = value;
        }
        public Factory.ISqlObjectReceiver ObjectReceiver
        {
            set => m_Underlying.ObjectReceiver = value;
        }
        public ICollection<Errors.Error> Errors => m_Underlying.Errors;

        public bool UseErrorRecovery
        {
            set => m_Underlying.UseErrorRecovery = value;
        }
        public int LA(int p0) => DispatchAndReturn(() => m_Underlying.LA(p0));

        public IToken LT(int p0) => DispatchAndReturn(() => m_Underlying.LT(p0));

        public void consume() => m_Dispatch(m_Underlying.consume);

        public void ClearErrors()
        {
            m_Underlying.ClearErrors();
        }

        public void statementFirstInBatch() => m_Dispatch(m_Underlying.statementFirstInBatch);

        public void statement() => m_Dispatch(m_Underlying.statement);

        public AST getAST() => m_Underlying.getAST();

        public void parseConstraint() => m_Dispatch(m_Underlying.parseConstraint);

        public void searchSubclause() => m_Dispatch(m_Underlying.searchSubclause);

        public void expr() => m_Dispatch(m_Underlying.expr);

        public void parseComputedColumnExpression() => m_Dispatch(m_Underlying.parseComputedColumnExpression);

        public void parseExpression() => m_Dispatch(m_Underlying.parseExpression);

        public void parseSearchCondition() => m_Dispatch(m_Underlying.parseSearchCondition);

        public void statementBatch() => m_Dispatch(m_Underlying.statementBatch);

        /// <summary>
        /// Runs func inside the dispatched action and stores its value in a captured local; if the
        /// dispatch action returns without calling it, the caller gets default(T), which is 0 from
        /// LA or null from LT.
        /// </summary>
        private T DispatchAndReturn<T>(Func<T> func)
        {
            var result = default(T);
            m_Dispatch(() => { result = func(); });
            return result;
        }
    }
}
