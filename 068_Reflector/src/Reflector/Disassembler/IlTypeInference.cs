/*
 * Works out which types sit on the IL evaluation stack at the start of each basic block of a
 * method body, and can also turn unreachable blocks into Nop. CalculateBlockLinkage splits the
 * instruction table into blocks keyed by start offset and records each block's successors,
 * including edges from protected blocks into their handlers. GenerateLiveMap and
 * BlastDeadInstructions use that graph to blank the instructions of blocks that cannot be reached.
 * FindNonEmptyExpressionStack seeds SimulateBlock from offset 0 and from each handler entry;
 * SimulateBlock runs SimulateExpressionStack once per block and calls MergeStacks whenever a block
 * is reached again, and placeholder types are resolved at the end. AddBlockContourData repeats the
 * same worklist walk with plain depths taken from a per-block delta map, and the instruction
 * table's read offset is shared state that SimulateExpressionStack moves and restores on most
 * exits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using System.Diagnostics;
using System.Linq;
using App.Resources;


namespace Reflector.Disassembler
{
	internal static class IlTypeInference
	{
		//***************************************************************************
		// CONSTANTS
		//***************************************************************************				
		const int c_EmptyStackDepth = 0;

		//***************************************************************************
		// CLASSES
		//***************************************************************************				
		internal class BlockLinkageInfo
		{
			/// <summary>
			/// Maps each block's start offset to the offsets of the blocks control can pass to from
			/// it. Every block start is a key, and a list may name the same successor twice: a
			/// conditional branch adds its fallthrough block, and reaching that block adds it
			/// again.
			/// </summary>
			readonly Dictionary<int, List<int>> m_BlockLinks = new Dictionary<int, List<int>>();
			/// <summary>
			/// Holds the handler and filter offsets of finally clauses; the simulations start these
			/// blocks with an empty stack and never enter them through an ordinary link.
			/// </summary>
			readonly HashSet<int> m_EnteredWithStackEmpty = new HashSet<int>();
			/// <summary>
			/// Holds the handler and filter offsets of every other clause kind; the simulations
			/// start these with one entry on the stack (depth 1 in CalculateStackContours).
			/// </summary>
			readonly HashSet<int> m_EnteredWithExceptionOnStack = new HashSet<int>();
			public Dictionary<int, List<int>> BlockLinkage
			{
				get { return m_BlockLinks; }
			}

			/// <summary>
			/// Builds a fresh ascending array on each read; SimulateBlock depends on this order for
			/// Array.BinarySearch and uses the following element as the end of a block.
			/// </summary>
			public int[] SortedBlocks
			{
				get
				{
					Dictionary<int, List<int>>.KeyCollection offsets = m_BlockLinks.Keys;
					int[] offsetArray = new int[offsets.Count];
					offsets.CopyTo(offsetArray, 0);
					Array.Sort(offsetArray);
					return offsetArray;
				}
			}

			public HashSet<int> EnteredWithStackEmpty
			{
				get { return m_EnteredWithStackEmpty; }
			}

			public HashSet<int> EnteredWithExceptionOnStack
			{
				get { return m_EnteredWithExceptionOnStack; }
			}
		}

		/// <summary>
		/// Holds the method context the stack simulation reads. The declaring type is pushed for
		/// argument 0 when HasThis is set, ldarg and ldloc index into the parameter and local
		/// lists, and the return type decides whether ret pops a value.
		/// </summary>
		public class SimulationData
		{
			readonly ITypeDeclaration m_TypeDeclaration;
			readonly IParameterDeclarationCollection m_Parameters;
			readonly IVariableDeclarationCollection m_LocalVariables;
			readonly bool m_HasThis;
			readonly IType m_ReturnType;

			public SimulationData(ITypeDeclaration typeDeclaration, IParameterDeclarationCollection parameters, IVariableDeclarationCollection localVariables, bool hasThis, IType returnType)
			{
				m_TypeDeclaration = typeDeclaration;
				m_Parameters = parameters;
				m_LocalVariables = localVariables;
				m_HasThis = hasThis;
				m_ReturnType = returnType;
			}

			public ITypeDeclaration ContainingType
			{
				get { return m_TypeDeclaration; }
			}

			public IParameterDeclarationCollection Parameters
			{
				get { return m_Parameters; }
			}

			public IVariableDeclarationCollection LocalVariables
			{
				get { return m_LocalVariables; }
			}

			public bool HasThis
			{
				get { return m_HasThis; }
			}

			public IType ReturnType
			{
				get { return m_ReturnType; }
			}
		}

		//
		// Placeholder for a small integer constant whose exact type is not yet known.
		//
		private class SmallInteger : IType, IComparable
		{
			/// <summary>
			/// This single shared instance is tested both by reference (arithmetic in
			/// SimulateExpressionStack) and by type (is SmallInteger), so both tests rely on there
			/// being no other instance.
			/// </summary>
			static readonly SmallInteger s_SmallInteger = new SmallInteger();

			public static SmallInteger Singleton
			{
				get { return s_SmallInteger; }
			}

			/// <summary>
			/// Returns 0 against another SmallInteger and 1 against anything else, including null.
			/// </summary>
			public int CompareTo(object obj)
			{
				if (!(obj is SmallInteger))
					return 1;

				return 0;
			}
		}

		//
		// Placeholder for a null reference whose exact type is not yet known.
		//
		private class Null : IType, IComparable
		{
			/// <summary>
			/// This single shared instance is pushed by ldnull; TidyReturnedTypes and MergeStacks
			/// detect it with an is test.
			/// </summary>
			static readonly Null s_Null = new Null();

			public static Null Singleton
			{
				get { return s_Null; }
			}

			/// <summary>
			/// Uses the same scheme as SmallInteger.CompareTo: 0 for another Null, 1 for anything
			/// else.
			/// </summary>
			public int CompareTo(object obj)
			{
				if (!(obj is Null))
					return 1;

				return 0;
			}
		}

		/// <summary>
		/// Returns true when the half-open ranges [lower1, upper1) and [lower2, upper2) overlap.
		/// Example: [0,10) and [5,15) give 5 &lt; 10 and 15 &gt; 0, so true; [0,10) and [10,20)
		/// only touch, and 10 &lt; 10 fails in both clauses, so false.
		/// </summary>
		internal static bool RangeIntersects(int lower1, int upper1, int lower2, int upper2)
		{
			if (lower2 < upper1 && upper2 > lower1)
				return true;

			return lower1 < upper2 && upper1 > lower2;
		}

		/// <summary>
		/// Resolves a type by name through Helper.GetType, passing the containing type and one
		/// fixed string-table entry along with the name. Most fixed types in this class, such as
		/// the results of ldc, conv, ldind, ldelem, box and the merge rules, come through here.
		/// </summary>
		private static IType LookupType(ITypeDeclaration containingType, string typeName)
		{
			return Helper.GetType(containingType, StringTable2.TextAt448Len12(), typeName);
		}

		/// <summary>
		/// The live map is built from the block graph, and BlastDeadInstructions compares it with
		/// that same graph's keys, so both must come from one CalculateBlockLinkage result.
		/// Instructions in unreachable blocks become Nop in place, and offsets and instruction
		/// count stay the same.
		/// </summary>
		public static void NopDeadBlocks(InstructionTable instructionTable, IExceptionHandler[] handlers)
		{
			BlockLinkageInfo blockLinkageInfo = CalculateBlockLinkage(instructionTable, handlers);
			HashSet<int> liveMap = GenerateLiveMap(blockLinkageInfo.BlockLinkage);
			BlastDeadInstructions(instructionTable, blockLinkageInfo.BlockLinkage, liveMap);
		}

		//***************************************************************************
		// EXPRESSION STACK TRACE
		//***************************************************************************				
		internal static BlockLinkageInfo CalculateBlockLinkage(InstructionTable instructionTable, IExceptionHandler[] handlers)
		{
			// The three collections are aliases of the returned object's own members, so filling
			// them needs no copy back at the end.
			var blockLinkageInfo = new BlockLinkageInfo();
			Dictionary<int, List<int>> blockLinkage = blockLinkageInfo.BlockLinkage;
			HashSet<int> hasEntryHandlerWithExceptionOnStack = blockLinkageInfo.EnteredWithExceptionOnStack;
			HashSet<int> hasEntryHandlerWithStackEmpty = blockLinkageInfo.EnteredWithStackEmpty;

			//
			// Determine the basic blocks by finding block entries.  A block entry
			// is an instruction that can only be reached from a branch or 
			// fallthough.
			//
			int currentBlock = -1;

			//
			// First pass -- find all branch targets.
			//
			foreach (IInstruction instruction in instructionTable.Instructions)
			{
				//
				// If we have a block(which we might not), link it in.
				//
				if (currentBlock == -1)
				{
					// A value of -1 means the previous instruction ended a block, so this
					// instruction opens one; the first instruction therefore always opens a block.
					currentBlock = instruction.Offset;
					if (!blockLinkage.ContainsKey(currentBlock))
						blockLinkage.Add(currentBlock, new List<int>());
				}


				// This pass only collects block starts: the instruction after ret, throw,
				// endfinally, any branch or switch, and every branch or switch target. Successor
				// links are added in the second pass, once all starts are known.
				switch (instruction.Code)
				{
					case Code.Ret:
					case Code.Throw:
					case Code.Endfinally:
						//
						// Next will be a block.
						//
						currentBlock = -1;
						break;

					case Code.Br:
					case Code.Br_S:
					case Code.Leave:
					case Code.Leave_S:
						{
							//
							// Next will be a block and we've found a unconditional joining point.
							//				
														
							var offset = (int)instruction.Value;

							// The operand is used as a target offset and must equal some
							// instruction's Offset for the later passes to meet it.
							if (blockLinkage.ContainsKey(offset) == false)
								blockLinkage.Add(offset, new List<int>());

							currentBlock = -1;
						}
						break;

					//
					// Conditional branch
					//
					case Code.Blt:
					case Code.Blt_S:
					case Code.Blt_Un:
					case Code.Blt_Un_S:
					case Code.Ble:
					case Code.Ble_S:
					case Code.Ble_Un:
					case Code.Ble_Un_S:
					case Code.Bge:
					case Code.Bge_S:
					case Code.Bge_Un:
					case Code.Bge_Un_S:
					case Code.Bgt:
					case Code.Bgt_S:
					case Code.Bgt_Un:
					case Code.Bgt_Un_S:
					case Code.Brfalse:
					case Code.Brfalse_S:
					case Code.Brtrue:
					case Code.Brtrue_S:
					case Code.Beq:
					case Code.Beq_S:
					case Code.Bne_Un:
					case Code.Bne_Un_S:
						{
							//
							// We have a conditional jump which may or may not indicate a linkage.
							//
							var offset = (int)instruction.Value;
							if (blockLinkage.ContainsKey(offset) == false)
								blockLinkage.Add(offset, new List<int>());

							// A conditional branch also ends the block, so the instruction after
							// it, which control falls through to, becomes a block start of its
							// own.
							currentBlock = -1;
						}
						break;

					// Switch
					case Code.Switch:
						//
						// Potential control flow joining point. 
						// We also cannot fall thru, so disconnect the instruction pair.
						//
						// link all targets
						var targets = (int[])instruction.Value;
						// Every case target becomes a block start; the instruction after the
						// switch becomes one through currentBlock = -1.
						for (int i = 0; i < targets.Length; i++)
						{
							var offset = targets[i];
							if (blockLinkage.ContainsKey(offset) == false)
								blockLinkage.Add(offset, new List<int>());
						}

						// mark block end
						currentBlock = -1;

						break;
				}
			}

			//
			// Add handlers as block entries.
			//
			foreach (var exceptionHandler in handlers)
			{
				// Try starts are made block starts as well, so the third pass can find each
				// protected region by exact match on a block offset.
				if (blockLinkage.ContainsKey(exceptionHandler.TryOffset) == false)
					blockLinkage.Add(exceptionHandler.TryOffset, new List<int>());

				// A handler offset of 0 counts as absent, and the same holds for FilterOffset
				// below.
				if (exceptionHandler.HandlerOffset > 0)
				{
					if (blockLinkage.ContainsKey(exceptionHandler.HandlerOffset) == false)
						blockLinkage.Add(exceptionHandler.HandlerOffset, new List<int>());

					if (exceptionHandler.Type == ExceptionHandlerType.Finally)
					{
						// a finally handler will never have an exception on the stack when invoked
						hasEntryHandlerWithStackEmpty.Add(exceptionHandler.HandlerOffset);
					}
					else
					{
						// all other handler types will have an exception on the stack when they start
						hasEntryHandlerWithExceptionOnStack.Add(exceptionHandler.HandlerOffset);
					}
				}

				// A filter entry is classified by the clause type the same way as the handler
				// entry, so it joins the exception-on-stack set unless the clause is a finally.
				if (exceptionHandler.FilterOffset > 0)
				{
					if (blockLinkage.ContainsKey(exceptionHandler.FilterOffset) == false)
						blockLinkage.Add(exceptionHandler.FilterOffset, new List<int>());

					if (exceptionHandler.Type == ExceptionHandlerType.Finally)
					{
						// a finally handler will never have an exception on the stack when invoked
						hasEntryHandlerWithStackEmpty.Add(exceptionHandler.FilterOffset);
					}
					else
					{
						// all other handler types will have an exception on the stack when they start
						hasEntryHandlerWithExceptionOnStack.Add(exceptionHandler.FilterOffset);
					}
				}
			}

			// The sorted block starts drive the second pass: nextBlockArrayPosition always points
			// at the next start not yet reached, which is also the fallthrough successor for
			// conditional branches and switches.
			var blockArray = new int[blockLinkage.Keys.Count];
			blockLinkage.Keys.CopyTo(blockArray, 0);
			Array.Sort(blockArray, (x, y) => x - y);

			//
			// Determine what possible block sequences can occur.
			//
			List<int> currentBlockTargets = null;
			int nextBlockArrayPosition = 0;
			// noLongerEmpty stays true while the current block can still fall into the next one;
			// ret, throw, endfinally and unconditional branches clear it. No link is added before
			// the first block because currentBlockTargets is still null.
			bool noLongerEmpty = true;
			foreach (IInstruction instruction in instructionTable.Instructions)
			{
				//
				// Check to see if we're looking at an existing block, and possibly
				//	switch to a different linkage.
				//
				if (nextBlockArrayPosition < blockArray.Length && instruction.Offset == blockArray[nextBlockArrayPosition])
				{
					//
					// If we added something to the current block and there is no absolute
					// link between this block and the one we're ending, then add a linkage.
					//
					if (noLongerEmpty && currentBlockTargets != null)
						currentBlockTargets.Add(instruction.Offset);

					// Example: instructions at 0 (ldarg), 2 (brtrue 10), 4 (ret) and 10 (ret) give
					// the starts {0,4,10}. At offset 2, block 0 gets 10 and the fallthrough 4, and
					// on reaching 4 with noLongerEmpty still true it gets 4 again. Block 4 ends at
					// ret, so reaching 10 adds nothing to it.
					currentBlockTargets = blockLinkage[instruction.Offset];
					nextBlockArrayPosition++;
					noLongerEmpty = true;
				}

				switch (instruction.Code)
				{
					case Code.Ret:
					case Code.Throw:
					case Code.Endfinally:
						//
						// This block ends here, so control does not
						// fall through to the next block.
						//
						noLongerEmpty = false;
						break;

					case Code.Br:
					case Code.Br_S:
					case Code.Leave:
					case Code.Leave_S:
						{
							//
							// Control flow joining point - advance block.
							//
							var target = (int)instruction.Value;
							// Unconditional branches and leave link only to their target; with
							// noLongerEmpty cleared, the next block gets no fallthrough edge.
							currentBlockTargets.Add(target);

							noLongerEmpty = false;
						}
						break;

					//
					// Conditional branch
					//
					case Code.Blt:
					case Code.Blt_S:
					case Code.Blt_Un:
					case Code.Blt_Un_S:
					case Code.Ble:
					case Code.Ble_S:
					case Code.Ble_Un:
					case Code.Ble_Un_S:
					case Code.Bge:
					case Code.Bge_S:
					case Code.Bge_Un:
					case Code.Bge_Un_S:
					case Code.Bgt:
					case Code.Bgt_S:
					case Code.Bgt_Un:
					case Code.Bgt_Un_S:
					case Code.Brfalse:
					case Code.Brfalse_S:
					case Code.Brtrue:
					case Code.Brtrue_S:
					case Code.Beq:
					case Code.Beq_S:
					case Code.Bne_Un:
					case Code.Bne_Un_S:
						{
							//
							// Control flow joining and fallthru point.
							//

							var target = (int)instruction.Value;
							// The branch target is linked, plus the fallthrough block when one
							// exists; a branch in the last block has no fallthrough to add.
							currentBlockTargets.Add(target);

							if (nextBlockArrayPosition < blockArray.Length)
								currentBlockTargets.Add(blockArray[nextBlockArrayPosition]);
						}
						break;


					case Code.Switch:
						{
							//
							// Potential control flow joining point - all cases plus fallthru.
							//
							var targets = (int[])instruction.Value;

							// link all targets
							for (int i = 0; i < targets.Length; ++i)
							{
								var target = targets[i];
								// Each case target is linked; duplicate case targets produce
								// duplicate links.
								currentBlockTargets.Add(target);
							}

							// link fall through
							if (nextBlockArrayPosition < blockArray.Length)
								currentBlockTargets.Add(blockArray[nextBlockArrayPosition]);

							break;
						}
				}
			}

			//
			// Once a non-generational block has an exception range that includes an
			// offset also included in the block, then we need to auto-generate an
			// intra-block target so that the controlflow is correct.  This is the easiest
			// way to do the intra-block augmentions.
			//
			var handlerArray = new IExceptionHandler[handlers.Length];
			// The handlers are copied before sorting, so the caller's array keeps its order. Once
			// sorted by TryOffset, scanHandler consumes them in step with the ascending walk over
			// blockArray.
			handlers.CopyTo(handlerArray, 0);
			Array.Sort(handlerArray, (x, y) => x.TryOffset - y.TryOffset);

			// The queue holds handlers whose try region began at or before the current block and
			// may still cover it.
			var matchQueue = new Queue<IExceptionHandler>();
			int scanHandler = 0;

			for (int i = 0; i < blockArray.Length; ++i)
			{
				// Block range
				int lowerBlock = blockArray[i];
				// The last block has no following start, so its range is taken as one offset wide,
				// [lowerBlock, lowerBlock + 1).
				int upperBlock = (i == blockArray.Length - 1) ? lowerBlock + 1 : blockArray[i + 1];

				//
				// Fill the handler match queue
				//
				while (scanHandler < handlerArray.Length && lowerBlock == handlerArray[scanHandler].TryOffset)
				{
					// Only handlers whose TryOffset equals this block start are queued; since the
					// handler pass made every TryOffset a block start, each handler is queued when
					// the walk reaches its try start.
					matchQueue.Enqueue(handlerArray[scanHandler]);
					scanHandler++;
				}

				// dequeue handlers that exit
				while (matchQueue.Count > 0)
				{
					var peekHandler = matchQueue.Peek();
					// A handler leaves the front once its try end lies before the block. One
					// ending exactly at lowerBlock stays queued but fails RangeIntersects below,
					// because [try, lowerBlock) and [lowerBlock, upper) do not overlap. Only the
					// front is examined, so handlers behind it are filtered by the same
					// intersection test.
					if (peekHandler.TryOffset + peekHandler.TryLength < lowerBlock)
						matchQueue.Dequeue();
					else
						break;
				}

				// exit
				if (matchQueue.Count == 0 && scanHandler >= handlerArray.Length)
					break;

				//
				// Insert intra-block paths
				//
				foreach (var handler in matchQueue)
				{
					// Every block overlapping a try region links to that clause's handler and
					// filter, which makes handler blocks reachable for GenerateLiveMap. Example:
					// try [0,20) with its handler at 30 and blocks {0,10,20,30}: blocks 0 and 10
					// link to 30, block 20 does not, and at block 30 the handler is dequeued and
					// the loop exits.
					if (RangeIntersects(handler.TryOffset, handler.TryOffset + handler.TryLength, lowerBlock, upperBlock))
					{
						// connect handler offset
						if (handler.HandlerOffset > 0)
							blockLinkage[lowerBlock].Add(handler.HandlerOffset);

						if (handler.FilterOffset > 0)
							blockLinkage[lowerBlock].Add(handler.FilterOffset);
					}
				}

			}

			return blockLinkageInfo;
		}

		/// <summary>
		/// Simulate the expression stack over the instructions from the start offset up to the end offset.
		/// </summary>
		/// <param name="table">Instruction table</param>
		/// <param name="simulationData">Simulation data</param>
		/// <param name="start">Offset of the first instruction</param>
		/// <param name="end">Offset at which the simulation stops</param>
		/// <param name="stack">Expression stack on entry</param>
		internal static Stack<IType> SimulateExpressionStack(InstructionTable table, SimulationData simulationData, int start, int end, Stack<IType> stack)
		{
			// The caller's read position is saved so most exits can restore it. The stack argument
			// is changed in place and is also the return value.
			int oldOffset = table.Offset;
			table.Offset = start;

			// The loop stops once the read position reaches end, so a block is simulated up to but
			// not including the next block start. Unconditional branches, leave, throw, ret and
			// switch return early.
			while (table.Offset < end)
			{
				IInstruction instruction = table.ReadInstruction();

				switch (instruction.Code)
				{
					case Code.Nop:
						break;

					case Code.Break:
						break;

					// Pop and every stloc form remove one entry without pushing.
					case Code.Pop:
					case Code.Stloc_0:
					case Code.Stloc_1:
					case Code.Stloc_2:
					case Code.Stloc_3:
					case Code.Stloc_S:
					case Code.Stloc:
						stack.Pop();
						break;

					case Code.Jmp:
						break;

					case Code.Dup:
						// The same IType instance is pushed a second time.
						PushRealType(stack, stack.Peek());
						break;

					case Code.Ldarg_0:
					case Code.Ldarg_1:
					case Code.Ldarg_2:
					case Code.Ldarg_3:
					case Code.Ldarg_S:
						{
							int loadIndex = Translator.GetLoadArgumentIndex(instruction);
							// In an instance method, argument 0 is the declaring type and
							// parameter indices shift down by one. Example: ldarg.2 reads
							// Parameters[1].
							if (simulationData.HasThis)
							{
								if (loadIndex == 0)
								{
									PushRealType(stack, simulationData.ContainingType);
									break;
								}
								else
									loadIndex = loadIndex - 1;
							}

							PushRealType(stack, simulationData.Parameters[loadIndex].ParameterType);
						}
						break;

					case Code.Ldarga_S:
						{
							int loadIndex = Translator.GetLoadArgumentAddressIndex(instruction);
							IType argumentType = null;

							// For argument 0 of an instance method the index becomes -1, but
							// argumentType is already set, so the ?? below never reads
							// Parameters[-1].
							if (simulationData.HasThis)
							{
								if (loadIndex == 0)
									argumentType = simulationData.ContainingType;

								loadIndex = loadIndex - 1;
							}

							argumentType = argumentType ?? simulationData.Parameters[loadIndex].ParameterType;
							// Addresses are modelled as a ReferenceType wrapping the pointed-to
							// type, which ldind.ref later unwraps.
							var referenceType = new ReferenceType { ElementType = argumentType };
							PushRealType(stack, referenceType);
						}
						break;

					case Code.Ldloc_0:
					case Code.Ldloc_1:
					case Code.Ldloc_2:
					case Code.Ldloc_3:
					case Code.Ldloc_S:
					case Code.Ldloc:
						{
							int loadIndex = Translator.GetLoadLocalIndex(instruction);
							IType variableType = simulationData.LocalVariables[loadIndex].VariableType;
							PushRealType(stack, variableType);
						}
						break;

					case Code.Ldloca_S:
						{
							int loadIndex = Translator.GetLoadLocalAddressIndex(instruction);
							IType variableType = simulationData.LocalVariables[loadIndex].VariableType;
							var referenceType = new ReferenceType { ElementType = variableType };
							PushRealType(stack, referenceType);
						}
						break;

					case Code.Ldnull:
						// ldnull pushes the Null placeholder. MergeStacks may replace it with a
						// concrete type from another path, and TidyReturnedTypes resolves any that
						// remain.
						PushRealType(stack, Null.Singleton);
						break;

					case Code.Ldc_I4_M1:
					case Code.Ldc_I4_0:
					case Code.Ldc_I4_1:
					case Code.Ldc_I4_2:
					case Code.Ldc_I4_3:
					case Code.Ldc_I4_4:
					case Code.Ldc_I4_5:
					case Code.Ldc_I4_6:
					case Code.Ldc_I4_7:
					case Code.Ldc_I4_8:
						// Short constant forms push the SmallInteger placeholder instead of a
						// concrete type, so arithmetic or a merge can adopt the other side's type;
						// ldc.i4 and ldc.i4.s below push a fixed looked-up type.
						PushRealType(stack, SmallInteger.Singleton);
						break;

					case Code.Ldc_I4_S:
					case Code.Ldc_I4:
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment90410Len10()));
						break;

					case Code.Ldc_I8:
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment30592Len10()));
						break;

					case Code.Ldc_R4:
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment63132Len12()));
						break;

					case Code.Ldc_R8:
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment92012Len12()));
						break;

					case Code.Ldstr:
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment22370Len12()));
						break;

					case Code.Ldind_I1:
						// The ldind forms pop the address and push a fixed looked-up type. Several
						// opcodes share a string-table entry; for example, ldind.i4, conv.i4,
						// ldelem.i4, ldlen, ldtoken and sizeof all push the same type as ldc.i4.
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment196868Len10()));
						break;

					case Code.Ldind_U1:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment93486Len8()));
						break;

					case Code.Ldind_I2:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment69712Len10()));
						break;

					case Code.Ldind_U2:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment126238Len12()));
						break;

					case Code.Ldind_I4:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment90410Len10()));
						break;

					case Code.Ldind_U4:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment176982Len12()));
						break;

					case Code.Ldind_I8:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment30592Len10()));
						break;

					case Code.Ldind_I:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment176354Len12()));
						break;

					case Code.Ldind_R4:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment63132Len12()));
						break;

					case Code.Ldind_R8:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment92012Len12()));
						break;

					case Code.Ldind_Ref:
						{
							// The popped entry must be an IReferenceType, as produced by ldloca,
							// ldarga or ldflda; otherwise the cast throws.
							var refType = (IReferenceType)stack.Pop();
							PushRealType(stack, refType.ElementType);
						}
						break;

					case Code.Stind_I1:
					case Code.Stind_I2:
					case Code.Stind_I4:
					case Code.Stind_I8:
					case Code.Stind_R4:
					case Code.Stind_R8:
					case Code.Stind_Ref:
					case Code.Stind_I:
						// The stind forms consume the address and the value and push nothing.
						stack.Pop();
						stack.Pop();
						break;

					case Code.Cpblk:
					case Code.Initblk:
						// cpblk and initblk each take three operands.
						stack.Pop();
						stack.Pop();
						stack.Pop();
						break;

					case Code.Add:
					case Code.Add_Ovf:
					case Code.Add_Ovf_Un:
					case Code.Sub:
					case Code.Sub_Ovf:
					case Code.Sub_Ovf_Un:
					case Code.Mul:
					case Code.Mul_Ovf:
					case Code.Mul_Ovf_Un:
					case Code.Div:
					case Code.Div_Un:
					case Code.Rem:
					case Code.Rem_Un:
					case Code.And:
					case Code.Or:
					case Code.Xor:
					case Code.Shl:
					case Code.Shr:
					case Code.Shr_Un:
					{
						// Example: ldloc of type T, then ldc.i4.1, then add gives tmp1 =
						// SmallInteger and tmp2 = T, so T is pushed. When the top operand is
						// concrete it wins, and two placeholders give the placeholder. The
						// reference comparison works because SmallInteger is a singleton.
						var tmp1 = stack.Pop();
						var tmp2 = stack.Pop();
						PushRealType(stack, (tmp1==SmallInteger.Singleton) ? (tmp2) : (tmp1));
						break;
					}
				
					// These take one value and give back one value of the same type, so the stack
					// is left as it is.
					case Code.Neg:
					case Code.Not:
						break;

					case Code.Conv_I1:
					case Code.Conv_U1:
						// conv.i1 and conv.u1 push the same looked-up type, as do conv.i2 and
						// conv.u2 below.
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment196868Len10()));
						break;

					case Code.Conv_I2:
					case Code.Conv_U2:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment69712Len10()));
						break;

					case Code.Conv_I4:
					case Code.Conv_I:
					case Code.Conv_Ovf_I:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment90410Len10()));
						break;

					case Code.Conv_I8:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment30592Len10()));
						break;

					case Code.Conv_R4:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment63132Len12()));
						break;

					case Code.Conv_R8:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment92012Len12()));
						break;

					case Code.Conv_U4:
					case Code.Conv_U:
					case Code.Conv_Ovf_U:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment176982Len12()));
						break;

					case Code.Conv_U8:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment176354Len12()));
						break;

					case Code.Ceq:
					case Code.Cgt:
					case Code.Cgt_Un:
					case Code.Clt:
					case Code.Clt_Un:
						// Comparisons pop two operands and push one fixed looked-up type.
						stack.Pop();
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment115686Len14()));
						break;

					case Code.Ldftn:
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment176982Len12()));
						break;

					case Code.Ldvirtftn:
						{
							// The object is popped and its type is pushed back wrapped in a
							// ReferenceType.
							var functionType = new ReferenceType { ElementType = stack.Pop() };
							PushRealType(stack, functionType);
						}
						break;

					case Code.Calli:
						{
							// The operand must be an IFunctionPointer; vararg signatures are
							// rejected after the read position is restored. Otherwise the pointer
							// is popped, then the instance if HasThis is set, then one entry per
							// parameter.
							IFunctionPointer function = (IFunctionPointer)instruction.Value;
							if (function.CallingConvention == MethodCallingConvention.VariableArguments)
							{
								table.Offset = oldOffset;
								throw new Exception("Variable argument pointers are not supported.");
							}

							stack.Pop();
							if (function.HasThis)
								stack.Pop();

							foreach (IParameterDeclaration parameter in function.Parameters)
								stack.Pop();

							if (!Helper.IsVoid(function.ReturnType.Type))
								PushRealType(stack, function.ReturnType.Type);
						}
						break;

					case Code.Call:
					case Code.Callvirt:
					{
						// Vararg methods are rejected after the read position is restored.
						// Otherwise the instance is popped for methods with HasThis, then one
						// entry per declared parameter; the count check throws a descriptive
						// exception before Stack.Pop on an empty stack would throw
						// InvalidOperationException.
						IMethodReference method = (IMethodReference)instruction.Value;
						if (method.CallingConvention == MethodCallingConvention.VariableArguments)
						{
							table.Offset = oldOffset;
							throw new Exception("Variable argument methods are not supported.");
						}

						if (method.HasThis)
							stack.Pop();

						if (stack.Count < method.Parameters.Count)
							throw new Exception("Calling method with invalid stack, possible desync.");

						foreach (IParameterDeclaration parameter in method.Parameters)
							stack.Pop();

						if (!Helper.IsVoid(method.ReturnType.Type))
							PushRealType(stack, method.ReturnType.Type);
						break;
					}

					case Code.Newobj:
						{
							// Only the constructor's parameters are popped, since no instance is
							// on the stack; the declaring type is then pushed as the new object.
							IMethodReference constructor = (IMethodReference)instruction.Value;
							foreach (IParameterDeclaration parameter in constructor.Parameters)
								stack.Pop();

							PushRealType(stack, constructor.DeclaringType);
						}
						break;

					case Code.Ldelem_I1:
						stack.Pop();
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment196868Len10()));
						break;

					case Code.Ldelem_U1:
						stack.Pop();
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment93486Len8()));
						break;

					case Code.Ldelem_I2:
						stack.Pop();
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment69712Len10()));
						break;

					case Code.Ldelem_U2:
						stack.Pop();
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment126238Len12()));
						break;

					case Code.Ldelem_I4:
						stack.Pop();
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment90410Len10()));
						break;

					case Code.Ldelem_U4:
						stack.Pop();
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment176982Len12()));
						break;

					case Code.Ldelem_I8:
						stack.Pop();
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment30592Len10()));
						break;

					case Code.Ldelem_I:
						stack.Pop();
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment176354Len12()));
						break;

					case Code.Ldelem_R4:
						stack.Pop();
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment63132Len12()));
						break;

					case Code.Ldelem_R8:
						stack.Pop();
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment92012Len12()));
						break;

					case Code.Ldelem_Ref:
						{
							// The index is popped first, then the array entry is cast to
							// IArrayType and its element type is pushed; a non-array entry makes
							// the cast throw.
							stack.Pop();
							var arrayType = (IArrayType)stack.Pop();
							PushRealType(stack, arrayType.ElementType);
						}
						break;

					case Code.Starg_S:
						stack.Pop();
						break;

					case Code.Box:
						stack.Pop();
						// box pushes the same looked-up type that arglist pushes and that
						// TidyReturnedTypes substitutes for Null.
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment30712Len12()));
						break;

					case Code.Initobj:
						stack.Pop();
						break;

					case Code.Br:
					case Code.Br_S:
						// An unconditional branch ends the simulation and leaves the table at the
						// branch target rather than at the saved position; SimulateBlock takes the
						// successor from BlockLinkage, not from this offset.
						table.Offset = (int)instruction.Value;
						return stack;

					case Code.Leave:
					case Code.Leave_S:
						// leave, throw, switch and ret end the block and restore the saved read
						// position before returning.
						table.Offset = oldOffset;
						return stack;

					case Code.Throw:
						stack.Pop();
						table.Offset = oldOffset;
						return stack;

					case Code.Ldfld:
						stack.Pop();
						PushRealType(stack, ((IFieldReference)instruction.Value).FieldType);
						break;

					case Code.Ldflda:
						{
							var referenceType = new ReferenceType { ElementType = ((IFieldReference)instruction.Value).FieldType};
							stack.Pop();
							PushRealType(stack, referenceType);
						}
						break;

					case Code.Stfld:
						stack.Pop();
						stack.Pop();
						break;

					case Code.Ldsfld:
						{
							IFieldReference field = (IFieldReference)instruction.Value;
							PushRealType(stack, field.FieldType);
						}
						break;

					case Code.Ldsflda:
						{
							var referenceType = new ReferenceType();

							IFieldReference field = (IFieldReference)instruction.Value;
							referenceType.ElementType = field.FieldType;							
							PushRealType(stack, referenceType);
						}
						break;

					case Code.Stsfld:
						stack.Pop();
						break;

					case Code.Ldlen:
						stack.Pop();
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment90410Len10()));
						break;

					case Code.Newarr:
						// The length is popped and an ArrayType of the operand type is pushed,
						// which a later ldelem.ref unwraps.
						stack.Pop();
						var newArrayType = new ArrayType { ElementType = (IType)instruction.Value };
						PushRealType(stack, newArrayType);
						break;

					case Code.Ldelema:
						stack.Pop();
						stack.Pop();
						var elementpointerType = new ReferenceType { ElementType = (IType)instruction.Value };
						PushRealType(stack, elementpointerType);
						break;

					case Code.Stelem_I:
					case Code.Stelem_I1:
					case Code.Stelem_I2:
					case Code.Stelem_I4:
					case Code.Stelem_I8:
					case Code.Stelem_R4:
					case Code.Stelem_R8:
					case Code.Stelem_Ref:
						stack.Pop();
						stack.Pop();
						stack.Pop();
						break;

					case Code.Ldtoken:
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment90410Len10()));
						break;

					case Code.Ldobj:
						stack.Pop();
						PushRealType(stack, (IType)instruction.Value);
						break;

					case Code.Cpobj:
					case Code.Stobj:
						stack.Pop();
						stack.Pop();
						break;

					//
					// Aggregate Sizeof
					//
					case Code.Sizeof:
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment90410Len10()));
						break;

					case Code.Isinst:
					case Code.Castclass:
						stack.Pop();
						PushRealType(stack, (IType)instruction.Value);
						break;

					case Code.Ldelem_Any:
						stack.Pop();
						stack.Pop();
						PushRealType(stack, (IType)instruction.Value);
						break;

					case Code.Stelem_Any:
						stack.Pop();
						stack.Pop();
						stack.Pop();
						break;

					case Code.Unbox_Any:
						{
							stack.Pop();
							PushRealType(stack, (IType)instruction.Value);
						}
						break;

					case Code.Arglist:
						PushRealType(stack, LookupType(simulationData.ContainingType, StringTable2.ReadFragment30712Len12()));
						break;

					//
					// Special stack-less instructions.
					//
					case Code.Ret:
						// The return value is popped only when the method's return type is not
						// void.
						if (!Helper.IsVoid(simulationData.ReturnType))
							stack.Pop();
						table.Offset = oldOffset;
						return stack;

					// Conditional branches do not return. The loop continues, and because the
					// branch ended its block in CalculateBlockLinkage, the next instruction is
					// normally already at end.
					case Code.Brtrue:
					case Code.Brtrue_S:
					case Code.Brfalse:
					case Code.Brfalse_S:
						stack.Pop();
						break;

					case Code.Switch:
						stack.Pop();
						table.Offset = oldOffset;
						return stack;

					case Code.Beq:
					case Code.Beq_S:
					case Code.Bne_Un:
					case Code.Bne_Un_S:
					case Code.Bge:
					case Code.Bge_S:
					case Code.Bge_Un:
					case Code.Bge_Un_S:
					case Code.Bgt:
					case Code.Bgt_S:
					case Code.Bgt_Un:
					case Code.Bgt_Un_S:
					case Code.Ble:
					case Code.Ble_S:
					case Code.Ble_Un:
					case Code.Ble_Un_S:
					case Code.Blt:
					case Code.Blt_S:
					case Code.Blt_Un:
					case Code.Blt_Un_S:
						stack.Pop();
						stack.Pop();
						break;

					// Prefixes and any opcode not listed leave the stack unchanged, so a
					// listed-nowhere opcode that does push or pop shifts every later entry.
					case Code.Tail:
					case Code.Constrained:
					case Code.Readonly:
					default:
						break;
				}
			}

			table.Offset = oldOffset;
			return stack;
		}

		/// <summary>
		/// Required and optional modifiers are unwrapped, recursively, so MergeStacks compares bare
		/// types. Example: an optional modifier around a required modifier around T pushes T.
		/// </summary>
		private static void PushRealType(Stack<IType> stack, IType incoming)
		{

			if (incoming is IRequiredModifier)
				PushRealType(stack, ((IRequiredModifier)incoming).ElementType);
			else if (incoming is IOptionalModifier)
				PushRealType(stack, ((IOptionalModifier)incoming).ElementType);
			else
				stack.Push(incoming);
		}


		/// <summary>
		/// Attempts to resolve the type information on the previoius Stack at the beginning of the Block.
		/// </summary>
		/// <param name="table">Instruction table</param>
		/// <param name="simulationData">Simulation data</param>
		/// <param name="handlers">Exception handlers</param>
		/// <returns>A Dictionary by which a Block's Start address maps to the Expression Stack at the Block's beginning</returns>
		public static Dictionary<int, Stack<IType>> FindNonEmptyExpressionStack(InstructionTable table, SimulationData simulationData, IExceptionHandler[] handlers)
		{
			//
			// Generate basic blocks
			//
			BlockLinkageInfo blockLinkageInfo = CalculateBlockLinkage(table, handlers);

			//
			// Generate enter stack contours
			//
			Dictionary<int, Stack<IType>> expressionStack = CalculateExpressionStackOnBlockEntry(table, simulationData, blockLinkageInfo);
						
			//
			// Tidy up types and finalize blocks with unconstrained types.
			//
			TidyReturnedTypes(simulationData, expressionStack);

			// Handler entry blocks are dropped from the returned copy. The remaining entries still
			// include blocks whose entry stack is empty.
			return CalculateStackContoursWithoutEntry(expressionStack, blockLinkageInfo);
		}

		/// <summary>
		/// Walks the sorted block starts alongside the sorted live starts; every block not in the
		/// live list has its instructions, from its start up to the next block start, turned into
		/// Nop. Example: blocks {0,10,20} with live {0,20}: block 0 matches, offsets 10 to 19
		/// become Nop, and block 20 matches.
		/// </summary>
		internal static void BlastDeadInstructions(InstructionTable instructionTable, Dictionary<int, List<int>> blockLinkTable, HashSet<int> livemap)
		{
			// Equal counts mean every block is live. The lockstep walk assumes livemap holds only
			// keys of blockLinkTable, which is the case when it came from GenerateLiveMap on the
			// same table.
			if (livemap.Count != blockLinkTable.Count)
			{
				//
				// Determine the active regions.
				//
				var liveBlocks = new int[livemap.Count];
				livemap.CopyTo(liveBlocks);
				Array.Sort(liveBlocks, (x, y) => x - y);

				var blocks = new int[blockLinkTable.Count];
				blockLinkTable.Keys.CopyTo(blocks, 0);
				Array.Sort(blocks, (x, y) => x - y);

				//
				// Block walk.
				//
				IList<IInstruction> instructions = instructionTable.Instructions;
				int instructionWalkPos = 0;
				int livemapIndex = 0;
				for (int blockIndex = 0; blockIndex < blocks.Length; blockIndex++)
				{
					//
					// If they match, there's nothing to do.
					//
					if (livemapIndex < liveBlocks.Length && liveBlocks[livemapIndex] == blocks[blockIndex])
						livemapIndex++;
					else
					{
						int blockStart = blocks[blockIndex];

						//
						// Determine the end of the block.
						//
						if (instructions.Count == 0 || blockStart > instructions[instructions.Count - 1].Offset)
							return;

						// The last block ends one past the last instruction's offset.
						int blockEnd = (blockIndex < blocks.Length - 1) ? blocks[blockIndex + 1] : instructions[instructions.Count - 1].Offset + 1;

						//
						// Scan forward to the block
						//
						while (instructionWalkPos < instructions.Count)
						{
							// instructionWalkPos only moves forward, which works because blocks
							// are visited in ascending order.
							if (instructions[instructionWalkPos].Offset >= blockStart)
								break;

							++instructionWalkPos;
						}

						//
						// NOP out the block
						//
						while (instructionWalkPos < instructions.Count && instructions[instructionWalkPos].Offset >= blockStart && instructions[instructionWalkPos].Offset < blockEnd)
						{
							// Only the opcode changes; Offset and operand stay, and the list
							// length is unchanged.
							instructions[instructionWalkPos].Code = Code.Nop;
							++instructionWalkPos;
						}

						if (instructionWalkPos >= instructions.Count)
							return;

					}
				}
			}
		}


		/// <summary>
		/// Does a breadth-first walk from offset 0 over block links, so a block is live when some
		/// chain of links from the entry reaches it; handler blocks count through their
		/// try-to-handler links. Offset 0 and every link target must be keys of the table, or the
		/// indexer throws KeyNotFoundException.
		/// </summary>
		internal static HashSet<int> GenerateLiveMap(Dictionary<int, List<int>> blockLinkTable)
		{
			var result = new HashSet<int>();

			//
			// Walk control block execution paths marking result.
			//
			var workingList = new Queue<int>();
			workingList.Enqueue(0);

			while (workingList.Count > 0)
			{
				int blockOffset = workingList.Dequeue();
				// A block may be queued several times, through duplicate links or several
				// predecessors; only its first dequeue expands it.
				if (!result.Contains(blockOffset))
				{
					result.Add(blockOffset);
					foreach(var blockTarget in blockLinkTable[blockOffset])
					{
						if (!result.Contains(blockTarget))
							workingList.Enqueue(blockTarget);
					}
				}
			}

			return result;
		}


		/// <summary>
		/// Replaces leftover placeholders in every entry stack in place: SmallInteger becomes the
		/// type ldc.i4 pushes, and Null becomes the type box pushes. Popping into workStack
		/// reverses the order and pushing back restores it. Blocks holding the same stack instance
		/// get rewritten once per entry, and a second pass finds no placeholders.
		/// </summary>
		internal static void TidyReturnedTypes(SimulationData simulationData, Dictionary<int, Stack<IType>> expressionStack)
		{
			//
			// Tidy up the list
			//
			foreach(Stack<IType> expressionStackEntry in expressionStack.Values)
			{
				var workStack = new Stack<IType>();

				// reverse the stack
				while (expressionStackEntry.Count > 0)
					workStack.Push(expressionStackEntry.Pop());

				// process integers. return to execution stack
				while (workStack.Count > 0)
				{
					IType stackEntry = workStack.Pop();
					if (stackEntry is SmallInteger)
						stackEntry = LookupType(simulationData.ContainingType, StringTable2.ReadFragment90410Len10());
					else if (stackEntry is Null)
						stackEntry = LookupType(simulationData.ContainingType, StringTable2.ReadFragment30712Len12());

					expressionStackEntry.Push(stackEntry);
				}
			}
		}

		/// <summary>
		/// Seeds SimulateBlock three ways into one shared result: offset 0 with an empty stack,
		/// each finally entry with an empty stack, and each catch or filter entry with one
		/// looked-up type. The handler seeds are needed because SimulateBlock never follows a link
		/// into a handler entry. A later seed reaching an already recorded block is merged with it.
		/// </summary>
		internal static Dictionary<int, Stack<IType>> CalculateExpressionStackOnBlockEntry(InstructionTable table, SimulationData simulationData, BlockLinkageInfo blockLinkageInfo)
		{
			//
			// Determine the expression stack per block.  Without this, the
			// CLR doesn't know how to model the expression stack for branching,
			// etc.
			//
			var result = new Dictionary<int, Stack<IType>>();
			SimulateBlock(table, simulationData, 0, new Stack<IType>(), blockLinkageInfo, result);

			//
			// All exception handlers need the stack to be cleared.
			//
			foreach (int blockOffset in blockLinkageInfo.EnteredWithStackEmpty)
			{
				var emptyStack = new Stack<IType>();
				SimulateBlock(table, simulationData, blockOffset, emptyStack, blockLinkageInfo, result);
			}

			//
			// All filter/catch handlers need an exception on the stack.
			//
			foreach (int blockOffset in blockLinkageInfo.EnteredWithExceptionOnStack)
			{
				var exceptionStack = new Stack<IType>();
				// The single entry models the caught object; its type comes from a fixed
				// string-table entry.
				exceptionStack.Push(LookupType(simulationData.ContainingType, StringTable2.fsm()));
				SimulateBlock(table, simulationData, blockOffset, exceptionStack, blockLinkageInfo, result);
			}

			return result;
		}

		internal static void SimulateBlock(InstructionTable instructionTable, SimulationData simulationData, int startBlock, Stack<IType> startStack, BlockLinkageInfo blockLinkageInfo, Dictionary<int, Stack<IType>> result)
		{
			// Each work item pairs a block start with the stack the block is entered with.
			var goThroughNodes = new Queue<KeyValuePair<int, Stack<IType>>>();
			goThroughNodes.Enqueue(new KeyValuePair<int, Stack<IType>>(startBlock, startStack));			

			while (goThroughNodes.Count > 0)
			{
				KeyValuePair<int, Stack<IType>> item = goThroughNodes.Dequeue();
				int blockStart = item.Key;
				Stack<IType> currentBlockState = item.Value;
				Stack<IType> entryState;

				// analyze for stack merge
				if (result.TryGetValue(blockStart, out entryState))
				{
					// Paths reaching a block with different depths cannot be reconciled, and the
					// whole analysis aborts.
					if (entryState.Count != currentBlockState.Count)
						throw new Exception("Cannot resolve block execution paths, expression stacks are not consistent with prior.");

					// merge				
					Stack<IType> newStack;
					// True with a null result means the incoming stack adds nothing, so the block
					// is not simulated again. A non-null result replaces the recorded stack, and
					// the block and its successors are simulated again with it.
					if (MergeStacks(entryState, currentBlockState, simulationData, out newStack))
					{
						//
						// Updated stack analysis, reprocess.
						//
						if (newStack == null)
							continue;
						else
						{
							result.Remove(blockStart);
							currentBlockState = newStack;
						}
					}
					else
					{
						throw new Exception("Block merge failed, meaning a block could be entered with inconsistent expression stack");
					}
				}

				//
				// If this blockstart is reached with a consistent stack, there is no
				// need to analyze it twice.
				//
				result.Add(blockStart, currentBlockState);

				// Copy entry state for forward sim.
				IType[] entryStateArray = new IType[currentBlockState.Count];
				// Stack.CopyTo writes the top first, so reversing and pushing rebuilds the same
				// order in a fresh stack. Example: bottom A, top B copies to [B, A], reverses to
				// [A, B], and pushes back with B on top. Simulating on the copy leaves the
				// recorded entry state unchanged.
				currentBlockState.CopyTo(entryStateArray, 0);
				Array.Reverse(entryStateArray);

				//
				// Duplicate entry state.
				//
				Stack<IType> transitionState = new Stack<IType>();
				foreach (IType duplicateEntry in entryStateArray)
					transitionState.Push(duplicateEntry);
				
				// determine end of block
				int[] blocks = blockLinkageInfo.SortedBlocks;
				// blockStart is expected to be a block key, so BinarySearch finds its index; the
				// next sorted start bounds the simulation, and the last block runs to one past the
				// final instruction.
				int thisBlockIndex = Array.BinarySearch(blocks, blockStart);
				int nextBlockStart = (thisBlockIndex < blocks.Length - 1) ? (blocks[thisBlockIndex + 1]) : (instructionTable.Instructions[instructionTable.Instructions.Count-1].Offset+1);

				// simulate
				Stack<IType> newStackAndArgs = SimulateExpressionStack(instructionTable, simulationData, blockStart, nextBlockStart, transitionState);

				//
				// Add the blocks that must now be analyzed
				//
				foreach (int exitBlock in blockLinkageInfo.BlockLinkage[blockStart])
				{
					// skip inappropriate states
					if (blockLinkageInfo.EnteredWithStackEmpty.Contains(exitBlock))
						continue;
					// Handler entries are skipped here; they are simulated only from the seeds in
					// CalculateExpressionStackOnBlockEntry, with their fixed entry stacks.
					if (blockLinkageInfo.EnteredWithExceptionOnStack.Contains(exitBlock))
						continue;

					// All successors share one stack instance. Simulation never changes it,
					// because each dequeue copies before simulating, but several recorded
					// dictionary values can be the same object.
					goThroughNodes.Enqueue(new KeyValuePair<int, Stack<IType>>(exitBlock, newStackAndArgs));
				}
			}
		}

		//
		// Different branching types will disagree on the Type information on the expression stack -- in multiple ways, this tries to be smart
		// about what type to give the expression stack
		//
		private static bool MergeStacks(Stack<IType> currentEntryStack, Stack<IType> stackToMerge, SimulationData simulationData, out Stack<IType> mergeResult)
		{
			//
			// 1. We enter a block with unknown types, one block has Integer indicated, the other has a type indicated - The indicated type takes precedence
			// 2. We enter a block with unknown types, one block has Null indicated, the other has a type indicated - The indicated type takes precedence
			//
			
			bool successfulMerge = true;
			bool modifiedResult = false;
			mergeResult = null;

			// CopyTo puts the top of each stack at index 0, so slots are compared from the top
			// down. lhs is the incoming entry and rhs the recorded one; the caller has already
			// checked that both stacks have the same count, which is why the recorded array is
			// sized from stackToMerge.
			IType[] subsequentEntryStackArray = new IType[stackToMerge.Count];
			stackToMerge.CopyTo(subsequentEntryStackArray, 0);

			IType[] currentEntryStackArray = new IType[stackToMerge.Count];
			currentEntryStack.CopyTo(currentEntryStackArray, 0);

			for (int i = 0; i < stackToMerge.Count; i++)
			{
				// Identical entries need nothing. Otherwise a slot is either accepted as is
				// (continue with no change marked), overwritten in the incoming array with the
				// recorded entry or a wider type (change marked), or rejected, which fails the
				// whole merge.
				if (subsequentEntryStackArray[i].Equals(currentEntryStackArray[i]))
					continue;

				IType lhs = subsequentEntryStackArray[i];
				IType rhs = currentEntryStackArray[i];

				// strip gen params
				if (lhs is IGenericArgument)
					lhs = ((IGenericArgument)lhs).Resolve();
				// Generic arguments are resolved before the rules below, whereas the Equals check
				// above compared them unresolved.
				if (rhs is IGenericArgument)
					rhs = ((IGenericArgument)rhs).Resolve();

				//
				// Logic rules
				//
				if (rhs is SmallInteger)
				{
					// Always merge "subset" type after object type.
					if (!(lhs is SmallInteger))
					{
						// When the recorded slot holds the SmallInteger placeholder and the
						// incoming one does not, the slot takes the recorded value and a change is
						// marked.
						subsequentEntryStackArray[i] = rhs;
						modifiedResult = true;
					}
				}
				else if (lhs is SmallInteger)
				{
					// An incoming placeholder against a concrete recorded type is accepted without
					// change.
					continue; // pinned
				}
				else if (lhs is Null) // do solver only if not a null item
				{
					// Always merge "subset" type after object type.
					if (!(rhs is Null))
					{
						// Incoming Null against a recorded non-Null type takes the recorded type.
						subsequentEntryStackArray[i] = rhs;
						modifiedResult = true;
					}
				}
				else if (rhs is Null)
				{
					continue; // pinned
				}
				//
				// Enums versus Int
				//
				else if (lhs.Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment90410Len10())) && IsEnumeration(rhs, simulationData.ContainingType))
				{
					// An incoming ldc.i4 type against a recorded type that IsEnumeration accepts
					// is kept; in the reverse pairing, the incoming slot takes the recorded
					// integer type.
					continue; // pinned
				}
				else if (rhs.Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment90410Len10())) && IsEnumeration(lhs, simulationData.ContainingType))
				{
					subsequentEntryStackArray[i] = rhs;
					modifiedResult = true;
				}
				//
				// Object
				//
				else if (lhs.Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment30712Len12())))
				{
					// An incoming type equal to the one box pushes is kept; if only the recorded
					// one equals it, that recorded type replaces the incoming slot.
					continue; // pinned
				}
				else if (rhs.Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment30712Len12())))
				{
					subsequentEntryStackArray[i] = rhs;
					modifiedResult = true;
				}
				else if (lhs.Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment60404Len8())) && rhs.Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment69712Len10())))
				{
					// pinned
					continue;
				}
				else if (subsequentEntryStackArray[i].Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment69712Len10())) && currentEntryStackArray[i].Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment60404Len8())))
				{
					// pinned
					continue;
				}
				//
				// One type derives from the other
				//
				else if (CheckSubtype(lhs, rhs) || CheckSubtype(rhs, lhs))
				{
					// Types on one base chain are accepted without change; CheckSubtype is tried
					// in both directions.
					continue;
				}
				//
				// pointer cases
				//
				else if (rhs.Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment176982Len12())) && lhs is IPointerType)
				{
					// A pointer type paired with the type ldftn pushes is accepted when the
					// pointer is incoming; when the pointer is recorded, it replaces the incoming
					// slot.
					continue;
				}
				else if (lhs.Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment176982Len12())) && rhs is IPointerType)
				{
					subsequentEntryStackArray[i] = rhs;
					modifiedResult = true;
				}
				else if (lhs.Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment176354Len12())) && rhs.Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment30592Len10())))
				{
					// This pair of looked-up types is accepted in either order without change.
					continue;
				}
				else if (lhs.Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment30592Len10())) && rhs.Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment176354Len12())))
				{
					continue;
				}
				else if (lhs.Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment22370Len12())) && rhs is IArrayType && ((IArrayType)rhs).ElementType.Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment93486Len8())))
				{
					// An incoming type equal to what ldstr pushes is accepted against a recorded
					// array whose element type is what ldind.u1 pushes.
					continue;
				}
				// pointer and token
				else if (lhs is IFunctionPointer && rhs.Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment90410Len10())))
				{
					// An incoming function pointer or pointer type is accepted against the
					// recorded ldc.i4 type.
					continue;
				}
				else if (lhs is IPointerType && rhs.Equals(LookupType(simulationData.ContainingType, StringTable2.ReadFragment90410Len10())))
				{
					continue;
				}
				//
				// Invalid case -- the types are reference, but not on an inheritance chain.
				//
				else if (!(lhs is ITypeReference && rhs is ITypeReference && ((ITypeReference)lhs).Resolve() != null && ((ITypeReference)lhs).Resolve().Interfaces.Contains((ITypeReference)rhs)))
				{
					// This branch is reached unless lhs resolves and lists rhs among its own
					// interfaces. The loop walks rhs and each of its base types, looking for lhs
					// among the interfaces at every level.
					bool inherited = false;
					ITypeReference targetReference = rhs as ITypeReference;

					while (targetReference != null)
					{
						ITypeDeclaration inheritedTypeDeclaration = targetReference.Resolve();
						if (inheritedTypeDeclaration == null)
							break;

						if (lhs is ITypeReference && inheritedTypeDeclaration.Interfaces.Contains((ITypeReference)lhs))
							inherited = true;

						targetReference = inheritedTypeDeclaration.BaseType;
					}

					if (!inherited)
					{
						// check secondary case were they could be subsets of generic type impl.
						if (lhs is ITypeReference && ((ITypeReference)lhs).Resolve() != null)
						{
							// As a second chance, an interface of lhs whose resolved generic type
							// equals rhs's GenericType also counts as inherited.
							foreach (ITypeReference referenceType in ((ITypeReference)lhs).Resolve().Interfaces)
							{
								ITypeReference otherReference = rhs as ITypeReference;
								if (otherReference != null && referenceType.Resolve() != null && referenceType.Resolve().GenericType != null && referenceType.Resolve().GenericType.Equals(otherReference.GenericType))
									inherited = true;
							}
						}

						// The types are still unrelated and share no base declaration in either
						// direction. An array merged against one fixed type from Helper.GetType is
						// accepted as is; otherwise the interface rules below are the last chance.
						if (!inherited && !CommonSubclass(lhs, rhs) && !CommonSubclass(rhs, lhs))
						{			
							//
							// An array merged with this special type is accepted as it is.
							//
							if (!(rhs is IArrayType) || !object.Equals(((ITypeReference)lhs).Resolve(), Helper.GetType(simulationData.ContainingType, StringTable2.ReadSegment57492x36(), StringTable2.DecodeAt71842Len22())))
							{
								if (lhs is ITypeReference && rhs is ITypeReference)
								{
									ITypeReference lhsTypeReference = lhs as ITypeReference;
									ITypeReference rhsTypeReference = rhs as ITypeReference;
									ITypeDeclaration lhsDeclaration = lhsTypeReference.Resolve();
									ITypeDeclaration rhsDeclaration = rhsTypeReference.Resolve();

									if (lhsDeclaration != null && rhsDeclaration != null)
									{
										// An interface against a class is widened to the type box
										// pushes. A class against an interface is widened the same
										// way, unless the class declaration's name equals that
										// entry's text, in which case it is kept.
										if (lhsDeclaration.Interface == true && rhsDeclaration.Interface == false)
										{
											subsequentEntryStackArray[i] = LookupType(simulationData.ContainingType, StringTable2.ReadFragment30712Len12());
											modifiedResult = true;
											continue;
										}
										else if (lhsDeclaration.Interface == false && rhsDeclaration.Interface == true)
										{
											if (lhsDeclaration.Name == StringTable2.ReadFragment30712Len12())
												continue;

											subsequentEntryStackArray[i] = LookupType(simulationData.ContainingType, StringTable2.ReadFragment30712Len12());
											modifiedResult = true;
											continue;
										}
									}
								}

								// Any slot reaching this point fails the merge, and SimulateBlock
								// then throws.
								successfulMerge = false;
							}
						}

					}
				}
			}

			// A new stack is built only when the merge succeeded and some slot changed; pushing
			// from the last index down puts index 0 back on top. When nothing changed, mergeResult
			// stays null.
			if (successfulMerge && modifiedResult)
			{
				mergeResult = new Stack<IType>();
				for (int i = subsequentEntryStackArray.Length - 1; i >= 0; i--)
					mergeResult.Push(subsequentEntryStackArray[i]);
			}

			return successfulMerge;
		}

		/// <summary>
		/// Returns true only for a reference that resolves to a declaration whose direct base type
		/// equals one fixed looked-up type; ancestors further up are not checked.
		/// </summary>
		private static bool IsEnumeration(IType type, ITypeDeclaration containingType)
		{
			ITypeReference typeReference = type as ITypeReference;
			if (typeReference == null)
				return false;

			ITypeDeclaration declaration = typeReference.Resolve();
			if (declaration == null)
				return false;

			if (declaration.BaseType == null)
				return false;

			return declaration.BaseType.Equals(LookupType(containingType, StringTable2.DecodeAt842Len8()));
		}

		/// <summary>
		/// Walks first's declaration and each base type, returning true as soon as one declaration
		/// Equals second; the walk stops at a type that does not resolve. first itself counts, and
		/// a non-reference first gives false.
		/// </summary>
		private static bool CheckSubtype(IType first, IType second)
		{
			bool isSubtype = false;
			ITypeReference sourceReference = first as ITypeReference;

			while (sourceReference != null)
			{
				ITypeDeclaration inheritedTypeDeclaration = sourceReference.Resolve();
				if (inheritedTypeDeclaration == null)
					break;

				if (inheritedTypeDeclaration.Equals(second))
				{
					isSubtype = true;
					break;
				}

				sourceReference = inheritedTypeDeclaration.BaseType;
			}

			return isSubtype;
		}

		/// <summary>
		/// Walks first's base chain and returns true as soon as one level is linked to second by
		/// CheckSubtype in either direction; a non-reference first gives false.
		/// </summary>
		private static bool CommonSubclass(IType first, IType second)
		{
			bool isCommonSubclass = false;
			ITypeReference sourceReference = first as ITypeReference;

			while (sourceReference != null)
			{
				ITypeDeclaration inheritedTypeDeclaration = sourceReference.Resolve();
				if (inheritedTypeDeclaration == null)
					break;

				if (CheckSubtype(inheritedTypeDeclaration, second) || CheckSubtype(second, inheritedTypeDeclaration))
				{
					isCommonSubclass = true;
					break;
				}

				sourceReference = inheritedTypeDeclaration.BaseType;
			}

			return isCommonSubclass;
		}


		/// <summary>
		/// Computes the depth-only counterpart of CalculateExpressionStackOnBlockEntry: deltaMap
		/// gives each block's net stack change, and the result holds the depth on entry to each
		/// reached block. It is seeded with 0 at offset 0 and at finally entries, and with 1 at
		/// catch and filter entries.
		/// </summary>
		internal static Dictionary<int, int> CalculateStackContours(BlockLinkageInfo blockLinkageInfo, Dictionary<int, int> deltaMap)
		{
			//
			// Simulate to stack contour
			//
			// contours[blockEntry] = stack depth on entry to the block
			var result = new Dictionary<int, int>();

			// push entry points
			AddBlockContourData(0, c_EmptyStackDepth, blockLinkageInfo, deltaMap, result);

			//
			// Diagram all execution paths that terminate their last block with an empty stack.
			//
			foreach (int blockOffset in blockLinkageInfo.EnteredWithStackEmpty)
				AddBlockContourData(blockOffset, c_EmptyStackDepth, blockLinkageInfo, deltaMap, result);

			//
			// Diagram all execution paths that terminate their last block with a throw stack.
			//
			foreach (int blockOffset in blockLinkageInfo.EnteredWithExceptionOnStack)
				AddBlockContourData(blockOffset, 1, blockLinkageInfo, deltaMap, result);

			return result;
		}

		/// <summary>
		/// Calculate the stack contours for the specified block link table, without the entry
		/// matrix.  We've already used these entry matrix paths to determine an expression stack
		/// (if one exists), so there's no need for the simulation to take these into account.
		/// </summary>
		/// <param name="stackContours">Block offset to expression stack table.</param>
		internal static Dictionary<int, T> CalculateStackContoursWithoutEntry<T>(Dictionary<int, T> stackContours, BlockLinkageInfo blockLinkageInfo)
		{
			// ToDictionary copies the key/value pairs, but for a reference-type T such as
			// Stack<IType> the values are the same objects; only the removals are kept apart from
			// the input.
			Dictionary<int, T> result = stackContours.ToDictionary(value => value.Key, value => value.Value);

			//
			// Remove all execution paths that terminate their last block with an empty stack.
			//
			foreach (int blockOffset in blockLinkageInfo.EnteredWithStackEmpty)
				result.Remove(blockOffset);

			//
			// Remove all execution paths that terminate their last block with a throw stack.
			//
			foreach (int blockOffset in blockLinkageInfo.EnteredWithExceptionOnStack)
				result.Remove(blockOffset);

			return result;
		}

		/// <summary>
		/// Example: block 0 entered at depth 0 with delta +1 links to block 8, which is then
		/// entered at 1; a second path reaching 8 at depth 0 throws, and a delta that would take
		/// the depth below 0 throws too. Every block reached needs an entry in deltaMap.
		/// </summary>
		internal static void AddBlockContourData(int startBlock, int startDepth, BlockLinkageInfo blockLinkageInfo, Dictionary<int, int> deltaMap, Dictionary<int, int> result)
		{
			//
			// Simulate the stack contour given a stack of 0
			// This gives relative stack values around the function body.
			//				
			var goThroughNodes = new Queue<KeyValuePair<int, int>>();
			goThroughNodes.Enqueue(new KeyValuePair<int, int>(startBlock, startDepth));

			while (goThroughNodes.Count > 0)
			{
				KeyValuePair<int, int> item = goThroughNodes.Dequeue();
				int blockStart = item.Key;
				int currentBlockState = item.Value;
				int entryState;

				//
				// Scan for inconsistencies
				//
				if (result.TryGetValue(blockStart, out entryState))
				{
					// Unlike SimulateBlock there is no merge: an equal depth means the block is
					// already done, and an unequal one aborts.
					if (entryState != currentBlockState)
					{
						throw new Exception("Cannot resolve block execution paths, expression stacks are not consistent with prior.");
					}
					else
						continue;
				}

				//
				// Store results.
				//
				result.Add(blockStart, currentBlockState);

				// Execute meta
				currentBlockState += deltaMap[blockStart];
				if (currentBlockState < 0)
					throw new Exception("Simulation Failed");

				//
				// Process all branch exits
				//
				foreach (int exitBlock in blockLinkageInfo.BlockLinkage[blockStart])
				{
					//
					// Don't process loop or empty stack boundaries.
					//
					if (blockLinkageInfo.EnteredWithStackEmpty.Contains(exitBlock))
						continue;

					if (blockLinkageInfo.EnteredWithExceptionOnStack.Contains(exitBlock))
						continue;

					goThroughNodes.Enqueue(new KeyValuePair<int, int>(exitBlock, currentBlockState));
				}
			}
		}
	}
}
