/*
 * Runs nested iterators with an explicit stack instead of call recursion. Each yielded item must
 * be an IEnumerable<object>, and it runs to completion before its parent resumes.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Engine.Utils
{
    public static class Recursion
    {
        public static void RunRecursion(IEnumerable<object> function)
        {
            Stack<IEnumerator<object>> stack = new Stack<IEnumerator<object>>();
            stack.Push(function.GetEnumerator());
            while (stack.Count > 0)
            {
                var e = stack.Peek();
                if (!e.MoveNext())
                {
                    e.Dispose();
                    stack.Pop();
                    continue;
                }
                // A yielded item that is not an IEnumerable<object> fails this cast, and a null
                // item fails on GetEnumerator.
                stack.Push(((IEnumerable<object>)e.Current).GetEnumerator());
            }
        }
    }
}
