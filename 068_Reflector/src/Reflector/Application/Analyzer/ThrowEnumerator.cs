/*
 * Collects the exception types a method may throw, including those thrown by the methods it calls.
 * All the work happens in the constructor. Process scans a method's instructions for a newobj
 * immediately followed by throw and records the constructed type, then recurses into each call or
 * callvirt target that Resolve can find. The result is a list without duplicates, which the
 * enumerator members replay.
 */
using System;
using System.Collections;
using Reflector.CodeModel;

namespace Reflector.Application.Analyzer
{
    internal class ThrowEnumerator : IEnumerator
    {
        private IEnumerator enumerator;

        /// <summary>
        /// Every method processed so far. Nothing is popped, so it acts as a visited set: each
        /// method is scanned at most once, which also stops recursion through call cycles.
        /// </summary>
        private Stack stack = new Stack();

        private ArrayList list = new ArrayList();

        public ThrowEnumerator(IMethodDeclaration value)
        {
            Process(value);
            enumerator = list.GetEnumerator();
        }

        private void Process(IMethodDeclaration value)
        {
            stack.Push(value);

            IMethodBody body = value.Body as IMethodBody;
            if (body != null)
            {
                IInstructionCollection instructions = body.Instructions;
                // Stops one short so that instructions[i + 1] stays in range; zero or one
                // instruction means no pairs. Only directly adjacent pairs are recognized, and the
                // recorded type is the declaring type of the constructor that newobj calls.
                for (int i = 0; i < (instructions.Count - 1); ++i)
                {
                    IInstruction instruction1 = instructions[i];
                    IInstruction instruction2 = instructions[i + 1];

                    if ((instruction1.Code == Code.Newobj) && (instruction2.Code == Code.Throw))
                    {
                        IMethodReference methodReference = instruction1.Value as IMethodReference;
                        if (methodReference != null)
                        {
                            ITypeReference declaringType = methodReference.DeclaringType as ITypeReference;
                            if ((declaringType != null) && (list.Contains(declaringType) == false))
                                list.Add(declaringType);
                        }
                    }
                }

                for (int i = 0; i < instructions.Count; ++i)
                {
                    IInstruction instruction = instructions[i];
                    if ((instruction.Code == Code.Call) || (instruction.Code == Code.Callvirt))
                    {
                        IMethodReference methodReference = instruction.Value as IMethodReference;
                        if (methodReference != null)
                        {
                            // Calls that Resolve cannot turn into a declaration are skipped.
                            IMethodDeclaration methodDeclaration = methodReference.Resolve();
                            if ((methodDeclaration != null) && (stack.Contains(methodDeclaration) == false))
                                Process(methodDeclaration);
                        }
                    }
                }
            }
        }

        public void Reset()
        {
            enumerator.Reset();
        }

        public bool MoveNext()
        {
            return enumerator.MoveNext();
        }

        public object Current
        {
            get { return enumerator.Current; }
        }
    }
}
