namespace Reflector.CodeModel.Assembly
{
    using System.Collections.Generic;
    using System.Reflection;
    using System.Reflection.Emit;

    /// <summary>
    /// The operand kind of an IL opcode (one or two bytes, 0xfe00 + second byte) as the value of
    /// System.Reflection.Emit.OperandType; 19 for a code that is no opcode.
    /// </summary>
    internal static class OperandType
    {
        private static Dictionary<int, int> operandTypes;

        public static int GetOperandType(int code)
        {
            if (operandTypes == null)
            {
                Dictionary<int, int> table = new Dictionary<int, int>();
                foreach (FieldInfo field in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    OpCode opCode = (OpCode)field.GetValue(null);
                    table[(ushort)opCode.Value] = (int)opCode.OperandType;
                }
                operandTypes = table;
            }
            int operandType;
            return operandTypes.TryGetValue(code, out operandType) ? operandType : 19;
        }
    }
}
