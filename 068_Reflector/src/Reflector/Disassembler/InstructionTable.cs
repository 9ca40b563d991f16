/*
 * Keeps a method's instructions sorted by offset and reads them through a cursor, so callers can
 * walk the code in order or jump to a branch target. The Offset property and the private
 * ReadInstruction share the cursor: the offset, plus a cached array index that makes sequential
 * reads avoid a binary search. GetExpressionStackSize uses that cursor to simulate
 * evaluation-stack depth across a range of instructions, following unconditional and conditional
 * branches. It saves the caller's position first and restores it before every return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Reflector.CodeModel;

namespace Reflector.Disassembler
{
 /// <summary>
 /// Assumes the array is ordered by ascending Offset, since lookups binary-search it by offset.
 /// </summary>
 internal class InstructionTable
 {
  /// <summary>
  /// Shared by every table because it holds no state.
  /// </summary>
  public static readonly InstructionOffsetComparer instructionOffsetComparer = new InstructionOffsetComparer();
  private readonly IInstruction[] instructions;
  /// <summary>
  /// Cursor position in bytes, which is the offset of the next instruction to read.
  /// </summary>
  private int offset;
  /// <summary>
  /// Array position matching offset, or -1 when unknown so the next read falls back to a binary
  /// search.
  /// </summary>
  private int index;
  /// <summary>
  /// End of the code in bytes, or -1 when the last instruction's size cannot be found.
  /// </summary>
  private readonly int size;

  public InstructionTable(IInstruction[] instructions)
  {
   offset = 0;
   index = 0;
   this.instructions = instructions;
   size = 0;
   // An empty body, or one consisting only of ret, leaves the size at 0.
   if (this.instructions.Length != 0 && (this.instructions.Length != 1 || this.instructions[0].Code != 0x2A)) // ret
   {
    IInstruction lastInstruction = this.instructions[this.instructions.Length - 1];
    int lastInstructionSize = Helper.GetInstructionSize(lastInstruction);
    // For example, a last instruction at offset 10 with size 1 gives a code size of 11.
    size = (lastInstructionSize != -1) ? (lastInstruction.Offset + lastInstructionSize) : -1;
   }
  }

  public IList<IInstruction> Instructions
  {
   get { return instructions; }
  }

  public IInstruction ReadInstruction()
  {
   return ReadInstruction(offset, true);
  }

  public IInstruction PeekInstruction()
  {
   return ReadInstruction(offset, false);
  }

  public int Offset
  {
   get { return offset; }
   set
   {
    // Any offset may be set, so the cached index can no longer be trusted.
    index = -1;
    offset = value;
   }
  }

  public int CodeSize
  {
   get { return size; }
  }

  /// <summary>
  /// Both public readers pass the current cursor, so the offset parameter always equals this.offset
  /// here.
  /// </summary>
  private IInstruction ReadInstruction(int offset, bool moveNext)
  {
   int i = -1;
   // Fast path: after a sequential read, index already points at the instruction for this offset.
   if ((index != -1) && (index < instructions.Length))
   {
    if (offset == instructions[index].Offset)
    {
     i = index;
    }
   }
   if (i == -1)
   {
    // Finds the exact offset or returns a negative value, which yields null below without moving
    // the cursor.
    i = Array.BinarySearch(instructions, this.offset, instructionOffsetComparer);
   }
   if (i >= 0)
   {
    IInstruction result = instructions[i];
    if (moveNext)
    {
     // Reading the last instruction puts the cursor at CodeSize, which lets range loops that
     // compare Offset with an end stop.
     if (i == instructions.Length - 1)
     {
      index = instructions.Length;
      this.offset = CodeSize;
     }
     else
     {
      index = i + 1;
      this.offset = instructions[index].Offset;
     }
    }
    return result;
   }
   return null;
  }

  internal int GetExpressionStackSize(IMethodDeclaration methodDeclaration, int start, int end)
  {
   return GetExpressionStackSize(methodDeclaration, start, end, true);
  }

  /// <summary>
  /// Walks from start until end, adding each instruction's pushes and subtracting its pops. For
  /// example, ldarg.0, ldc.i4.1, add gives 1 + 1 - 1 = 1. It returns int.MinValue for an opcode it
  /// does not model or for a varargs call. With doOffsetTable set, branches are followed and each
  /// taken branch's offset is recorded.
  /// </summary>
  internal int GetExpressionStackSize(IMethodDeclaration methodDeclaration, int start, int end, bool doOffsetTable)
  {
   // Holds the offsets of branch instructions already taken, not their targets, so reaching one
   // again means the walk has looped.
   Hashtable offsetTable = new Hashtable();
   int result = 0;
   // Saves the caller's cursor; every exit path writes it back.
   int currentOffset = Offset;
   Offset = start;
   while (true)
   {
    if (Offset >= end)
    {
     Offset = currentOffset;
     return result;
    }

    IInstruction instruction = ReadInstruction();
    if (offsetTable.Contains(instruction.Offset))
    {
     Offset = currentOffset;
     // On a loop, only a balanced stack is reported as 0; any other depth becomes -1.
     return (result == 0) ? 0 : -1;
    }

    switch (instruction.Code)
    {
     // Stack-neutral, or pop one and push one, so the depth is unchanged.
     case 0x00: // nop
     case 0x46: case 0x47: case 0x48: case 0x49: case 0x4A: case 0x4B:
     case 0x4C: case 0x4D: case 0x4E: case 0x4F: case 0x50: // ldind.*
     case 0x65: // neg
     case 0x66: // not
     case 0x67: case 0x68: case 0x69: case 0x6A:
     case 0x6B: case 0x6C: case 0x6D: case 0x6E: // conv.*
     case 0x71: // ldobj
     case 0x74: // castclass
     case 0x75: // isinst
     case 0x7B: // ldfld
     case 0x7C: // ldflda
     case 0x8C: // box
     case 0x8D: // newarr
     case 0x8E: // ldlen
     case 0xA5: // unbox.any
     case 0xD1: case 0xD2: case 0xD3: case 0xD4: case 0xD5: // conv.u2, conv.u1, conv.i, conv.ovf.i, conv.ovf.u
     case 0xDC: // endfinally
     case 0xE0: // conv.u
     case 0xFE07: // ldvirtftn
     case 0xFE16: // constrained.
     case 0xFE1A: // rethrow
     {
      continue;
     }

     // Each pushes one value.
     case 0x02: case 0x03: case 0x04: case 0x05: // ldarg.0 - ldarg.3
     case 0x06: case 0x07: case 0x08: case 0x09: // ldloc.0 - ldloc.3
     case 0x0E: // ldarg.s
     case 0x0F: // ldarga.s
     case 0x11: // ldloc.s
     case 0x12: // ldloca.s
     case 0x14: // ldnull
     case 0x15: case 0x16: case 0x17: case 0x18: case 0x19: case 0x1A:
     case 0x1B: case 0x1C: case 0x1D: case 0x1E: case 0x1F: case 0x20: // ldc.i4.*
     case 0x21: // ldc.i8
     case 0x22: // ldc.r4
     case 0x23: // ldc.r8
     case 0x25: // dup
     case 0x72: // ldstr
     case 0x7E: // ldsfld
     case 0x7F: // ldsflda
     case 0xD0: // ldtoken
     case 0xFE00: // arglist
     case 0xFE06: // ldftn
     case 0xFE0C: // ldloc
     case 0xFE1C: // sizeof
     {
      result++;
      continue;
     }

     // Net effect of one pop, such as pop two and push one for binary operators and ldelem.
     case 0x0A: case 0x0B: case 0x0C: case 0x0D: // stloc.0 - stloc.3
     case 0x10: // starg.s
     case 0x13: // stloc.s
     case 0x26: // pop
     case 0x58: case 0x59: case 0x5A: case 0x5B: case 0x5C: case 0x5D: case 0x5E:
     case 0x5F: case 0x60: case 0x61: case 0x62: case 0x63: case 0x64: // binary arithmetic and logic
     case 0x80: // stsfld
     case 0x8F: // ldelema
     case 0x90: case 0x91: case 0x92: case 0x93: case 0x94: case 0x95:
     case 0x96: case 0x97: case 0x98: case 0x99: case 0x9A: // ldelem.*
     case 0xA3: // ldelem
     case 0xD6: case 0xD7: case 0xD8: case 0xD9: case 0xDA: case 0xDB: // add.ovf, mul.ovf, sub.ovf
     case 0xFE01: case 0xFE02: case 0xFE03: case 0xFE04: case 0xFE05: // ceq, cgt, clt
     case 0xFE0E: // stloc
     case 0xFE15: // initobj
     {
      result--;
      continue;
     }

     // Pops an address or object together with a value.
     case 0x51: case 0x52: case 0x53: case 0x54: case 0x55: case 0x56: case 0x57: // stind.*
     case 0x70: // cpobj
     case 0x7D: // stfld
     case 0x81: // stobj
     case 0xDF: // stind.i
     {
      result -= 2;
      continue;
     }

     // Pops three operands, such as array, index and value.
     case 0x9B: case 0x9C: case 0x9D: case 0x9E:
     case 0x9F: case 0xA0: case 0xA1: case 0xA2: // stelem.*
     case 0xA4: // stelem
     case 0xFE17: // cpblk
     case 0xFE18: // initblk
     {
      result -= 3;
      continue;
     }

     case 0x28: // call
     case 0x6F: // callvirt
     {
      IMethodReference method = (IMethodReference)instruction.Value;

      // The argument count of a varargs call site is not known from the reference, so the depth
      // cannot be computed.
      if (method.CallingConvention == MethodCallingConvention.VariableArguments)
      {
       Offset = currentOffset;
       return int.MinValue;
      }

      // Pops the instance when there is one, pops each argument, and then pushes a non-void
      // result.
      if (method.HasThis) result--;
      result -= method.Parameters.Count;

      if (!Helper.IsVoid(method.ReturnType.Type))
      {
       result++;
      }
      continue;
     }

     case 0x29: // calli
     {
      IFunctionPointer value = (IFunctionPointer)instruction.Value;

      if (value.CallingConvention == MethodCallingConvention.VariableArguments)
      {
       Offset = currentOffset;
       return int.MinValue;
      }

      // Pops the function pointer itself, in addition to the arguments.
      result--;
      if (value.HasThis) result--;
      result -= value.Parameters.Count;

      if (!Helper.IsVoid(value.ReturnType.Type))
      {
       result++;
      }
      continue;
     }

     case 0x73: // newobj
     {
      IMethodReference method = (IMethodReference)instruction.Value;

      // Pops only the constructor arguments, because the new object is created rather than taken
      // from the stack, then pushes that object.
      result -= method.Parameters.Count;
      result++;
      continue;
     }

     case 0x2A: // ret
     {
      // Pops the return value for a non-void method, then reports the depth that remains at ret.
      if (!Helper.IsVoid(methodDeclaration.ReturnType.Type)) result--;
      Offset = currentOffset;
      return result;
     }

     case 0x2B: // br.s
     case 0x38: // br
     {
      // Jumps the cursor to the target offset taken from the operand.
      Offset = (int)instruction.Value;
      offsetTable.Add(instruction.Offset, true);
      continue;
     }

     case 0x2C: // brfalse.s
     case 0x2D: // brtrue.s
     case 0x39: // brfalse
     case 0x3A: // brtrue
     {
      // Pops the tested value. The walk then follows only the taken target and never walks the
      // fall-through path.
      result--;
      if (!doOffsetTable) continue;
      // PeekInstruction reads the instruction after the branch, because ReadInstruction already
      // moved the cursor past it.
      if (PeekInstruction().Code == 0xDE) // leave.s
      {
       Offset = currentOffset;
       return result;
      }
      Offset = (int)instruction.Value;
      offsetTable.Add(instruction.Offset, true);
      continue;
     }

     case 0x2E: case 0x2F: case 0x30: case 0x31: case 0x32:
     case 0x33: case 0x34: case 0x35: case 0x36: case 0x37: // beq.s - blt.un.s
     case 0x3B: case 0x3C: case 0x3D: case 0x3E: case 0x3F:
     case 0x40: case 0x41: case 0x42: case 0x43: case 0x44: // beq - blt.un
     {
      // Pops both compared values, then handles the branch like the single-operand branches above.
      result -= 2;
      if (!doOffsetTable) continue;
      if (PeekInstruction().Code == 0xDE) // leave.s
      {
       Offset = currentOffset;
       return result;
      }
      Offset = (int)instruction.Value;
      offsetTable.Add(instruction.Offset, true);
      continue;
     }

     // Both end the walk after popping one value: the switch index or the thrown object.
     case 0x45: // switch
     case 0x7A: // throw
     {
      result--;
      Offset = currentOffset;
      return result;
     }

     case 0xDD: // leave
     case 0xDE: // leave.s
     {
      Offset = currentOffset;
      return result;
     }

     // Any opcode not listed ends the walk with int.MinValue.
     default:
     {
      Offset = currentOffset;
      return int.MinValue;
     }
    }
   }
  }

  /// <summary>
  /// Compare casts its first argument to an instruction and its second to an int offset. It
  /// therefore only fits searches where the array element comes first and the searched offset
  /// second, as in the binary search above.
  /// </summary>
  internal class InstructionOffsetComparer : IComparer
  {
   public int Compare(object obj1, object obj2)
   {
    IInstruction instruction = (IInstruction)obj1;

    int offset = (int)obj2;

    return instruction.Offset.CompareTo(offset);
   }
  }
 }
}
