/*
 * Wraps a static parse method that takes one SqlString in a dynamically emitted delegate, so each
 * Parse is a direct call plus a box to object rather than a MethodInfo.Invoke.
 */
using System;
using System.Data.SqlTypes;
using System.Reflection;
using System.Reflection.Emit;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration
{
    class FastParseInvoker
    {
        private delegate object ParseDelegate(SqlString value);
        readonly ParseDelegate m_ParseDelegate;
        public FastParseInvoker(MethodInfo methodInfo)
        {
            Type[] arguments = new Type[] { typeof(SqlString) };
            DynamicMethod dynamicMethod = new DynamicMethod(
                String.Empty, typeof(object), arguments, typeof(FastParseInvoker).Module );

            ILGenerator generator = dynamicMethod.GetILGenerator(256);
            // The emitted body loads the SqlString argument, calls methodInfo, boxes its result
            // and returns it, so methodInfo must be static and take exactly that one argument.
            generator.Emit(OpCodes.Ldarg_0);
            generator.EmitCall(OpCodes.Call, methodInfo, null);
            generator.Emit(OpCodes.Box, methodInfo.ReturnType);
            generator.Emit(OpCodes.Ret);

            m_ParseDelegate = (ParseDelegate)dynamicMethod.CreateDelegate(typeof(ParseDelegate));
        }

        public object Parse(SqlString value)
        {
            return m_ParseDelegate(value);
        }
    }
}
