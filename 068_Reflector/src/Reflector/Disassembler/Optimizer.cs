/*
 * Runs a code model through a long, fixed chain of rewriting passes, where each pass is a new
 * transformer instance and the result of one pass is the input to the next. Assemblies, modules
 * and fields get a short chain of expression passes. Type declarations get that chain plus several
 * type-level passes. Method declarations get the longest pipeline: one-time passes, then two
 * nested loops that repeat until a clone of the body taken at the start of an iteration equals the
 * body at its end, then one-time cleanup passes, and finally the base Transformer. Each pass is
 * wrapped in a Performance timer. Most method passes are also wrapped in DebugTransforms calls,
 * and Configuration flags switch some passes on or off.
 */
using System;
using App.Resources;
using Reflector.CodeModel;
using Reflector.CodeModel.Visitor;

namespace Reflector.Disassembler
{
	/// <summary>
	/// Performs all the optimizations on the code
	/// </summary>
	partial class Optimizer : Transformer
	{
		/// <summary>
		/// Holds the settings that switch the optional passes on or off. Only
		/// TransformTypeDeclaration and TransformMethodDeclaration read it, and they read the flags
		/// on every call instead of caching them, so a change to this object between calls affects
		/// the next call. The constructor does not check it for null; a null here causes a
		/// NullReferenceException on the first flag read in those two methods, while the assembly,
		/// module and field paths still work.
		/// </summary>
		private Configuration configuration;

		/// <summary>
		/// Stores the settings as given without validating them; the only other member that touches
		/// the field is the flag checks in the transform overrides.
		/// </summary>
		public Optimizer(Configuration configuration)
		{
			this.configuration = configuration;
		}

		/// <summary>
		/// Runs the literal, object-create and overload passes in that order, feeding each pass's
		/// returned assembly into the next. It does not call base.TransformAssembly, so any walk
		/// into the assembly's contents comes from the three passes themselves and not from this
		/// override.
		/// </summary>
		public override IAssembly TransformAssembly(IAssembly value)
		{
			// Each Start is matched by a Stop with the same key around exactly one pass. Because
			// there is no try/finally, an exception inside a pass leaves that timer started.
			Performance.Start(PerformanceConstants.LiteralExpressionOptimization);
			value = new LiteralExpressionOptimizer().TransformAssembly(value);
			Performance.Stop(PerformanceConstants.LiteralExpressionOptimization);

			Performance.Start(PerformanceConstants.ObjectCreateExpressionOptimization);
			value = new ObjectCreateExpressionOptimizer().TransformAssembly(value);
			Performance.Stop(PerformanceConstants.ObjectCreateExpressionOptimization);

			Performance.Start(PerformanceConstants.OverloadExpressionOptimization);
			value = new OverloadExpressionOptimizer().TransformAssembly(value);
			Performance.Stop(PerformanceConstants.OverloadExpressionOptimization);

			return value;
		}

		/// <summary>
		/// Uses the same three-pass chain and order as TransformAssembly, applied to a single
		/// module, and likewise does not call the base implementation.
		/// </summary>
		public override IModule TransformModule(IModule value)
		{
			Performance.Start(PerformanceConstants.LiteralExpressionOptimization);
			value = new LiteralExpressionOptimizer().TransformModule(value);
			Performance.Stop(PerformanceConstants.LiteralExpressionOptimization);

			Performance.Start(PerformanceConstants.ObjectCreateExpressionOptimization);
			value = new ObjectCreateExpressionOptimizer().TransformModule(value);
			Performance.Stop(PerformanceConstants.ObjectCreateExpressionOptimization);

			Performance.Start(PerformanceConstants.OverloadExpressionOptimization);
			value = new OverloadExpressionOptimizer().TransformModule(value);
			Performance.Stop(PerformanceConstants.OverloadExpressionOptimization);

			return value;
		}

		/// <summary>
		/// Runs the three expression passes shared with assemblies and modules, then the
		/// constructor-declaration, implicit-interface and compiler-generated-code passes, and
		/// then, if enabled, the automatic-property pass. Each pass receives the declaration
		/// returned by the one before, so moving a pass changes what the later passes see.
		/// </summary>
		public override ITypeDeclaration TransformTypeDeclaration(ITypeDeclaration value)
		{
			Performance.Start(PerformanceConstants.LiteralExpressionOptimization);
			value = new LiteralExpressionOptimizer().TransformTypeDeclaration(value);
			Performance.Stop(PerformanceConstants.LiteralExpressionOptimization);

			Performance.Start(PerformanceConstants.ObjectCreateExpressionOptimization);
			value = new ObjectCreateExpressionOptimizer().TransformTypeDeclaration(value);
			Performance.Stop(PerformanceConstants.ObjectCreateExpressionOptimization);


			Performance.Start(PerformanceConstants.OverloadExpressionOptimization);
			value = new OverloadExpressionOptimizer().TransformTypeDeclaration(value);
			Performance.Stop(PerformanceConstants.OverloadExpressionOptimization);

			// The timer keys for the type-level passes come from StringTable2 rather than
			// PerformanceConstants. Start and Stop repeat the same accessor, so each pair still
			// uses one key.
			Performance.Start(StringTable2.DecodeAt215650Len82());
			value = new ConstructorDeclarationOptimizer().TransformTypeDeclaration(value);
			Performance.Stop(StringTable2.DecodeAt215650Len82());

			Performance.Start(StringTable2.DecodeAt214190Len72());
			value = new ImplicitInterfaceOptimizer().TransformTypeDeclaration(value);
			Performance.Stop(StringTable2.DecodeAt214190Len72());

			Performance.Start(StringTable2.DecodeAt213220Len80());
			value = new CompilerGeneratedCodeOptimizer().TransformTypeDeclaration(value);
			Performance.Stop(StringTable2.DecodeAt213220Len80());

			// When the flag is off, the declaration is returned exactly as the
			// compiler-generated-code pass left it.
			if (configuration.OptimizeAutomaticPropertyDeclaration) {
				Performance.Start(StringTable2.DecodeAt212316Len94());
				value = new AutomaticPropertyDeclarationOptimizer().TransformTypeDeclaration(value);
				Performance.Stop(StringTable2.DecodeAt212316Len94());
			}

			return value;
		}

		/// <summary>
		/// Runs only the literal and overload passes. Unlike the assembly, module and type paths,
		/// the object-create pass is not applied to fields.
		/// </summary>
		public override IFieldDeclaration TransformFieldDeclaration(IFieldDeclaration value)
		{
			Performance.Start(PerformanceConstants.LiteralExpressionOptimization);
			value = new LiteralExpressionOptimizer().TransformFieldDeclaration(value);
			Performance.Stop(PerformanceConstants.LiteralExpressionOptimization);

			Performance.Start(PerformanceConstants.OverloadExpressionOptimization);
			value = new OverloadExpressionOptimizer().TransformFieldDeclaration(value);
			Performance.Stop(PerformanceConstants.OverloadExpressionOptimization);

			return value;
		}

		/// <summary>
		/// Works in four stages: a preamble of six passes that run once, an outer loop, an inner
		/// loop inside it, and a cleanup of eight passes that run once. The inner loop repeats its
		/// expression and statement passes until they stop changing the body. The outer loop wraps
		/// that with iterator, label, goto and lambda handling and repeats until a whole outer
		/// iteration changes nothing. Either loop throws after too many iterations. Every pass
		/// reassigns value, so the order of the calls below is the order of rewriting.
		/// </summary>
		public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
		{
			// Called once per method before any pass. Every later StartDebugTransform receives a
			// pass key and the method before the pass, and the matching StopDebugTransform
			// receives the method after it.
			DebugTransforms.Start(value);

			// The preamble runs the unsafe, statement-expression, variable-assign-initializer,
			// remove-variable, object-initializer and implicit-interface-invoke passes once each,
			// before any looping begins.
			DebugTransforms.StartDebugTransform(PerformanceConstants.UnsafeOptimization, value);
			Performance.Start(PerformanceConstants.UnsafeOptimization);
			value = new UnsafeExpressionOptimizer().TransformMethodDeclaration(value);
			Performance.Stop(PerformanceConstants.UnsafeOptimization);
			DebugTransforms.StopDebugTransform(value);

			DebugTransforms.StartDebugTransform(PerformanceConstants.StatementOptimization, value);
			Performance.Start(PerformanceConstants.StatementOptimization);
			value = new StatementExpressionOptimizer().TransformMethodDeclaration(value);
			Performance.Stop(PerformanceConstants.StatementOptimization);
			DebugTransforms.StopDebugTransform(value);

			DebugTransforms.StartDebugTransform(PerformanceConstants.VariableOptimization, value);
			Performance.Start(PerformanceConstants.VariableOptimization);
			value = new VariableAssignInitializerOptimizer().TransformMethodDeclaration(value);
			Performance.Stop(PerformanceConstants.VariableOptimization);
			DebugTransforms.StopDebugTransform(value);

			DebugTransforms.StartDebugTransform(PerformanceConstants.RemoveUnusedVariableOptimization, value);
			Performance.Start(PerformanceConstants.RemoveUnusedVariableOptimization);
			value = new RemoveVariableOptimizer().TransformMethodDeclaration(value);
			Performance.Stop(PerformanceConstants.RemoveUnusedVariableOptimization);
			DebugTransforms.StopDebugTransform(value);

			DebugTransforms.StartDebugTransform(PerformanceConstants.ObjectInitializerOptimization, value);
			Performance.Start(PerformanceConstants.ObjectInitializerOptimization);
			value = new ObjectInitializerOptimizer().TransformMethodDeclaration(value);
			Performance.Stop(PerformanceConstants.ObjectInitializerOptimization);
			DebugTransforms.StopDebugTransform(value);

			DebugTransforms.StartDebugTransform(PerformanceConstants.ImplicitInterfaceOptimization, value);
			Performance.Start(PerformanceConstants.ImplicitInterfaceOptimization);
			value = new ImplicitInterfaceInvokeOptimizer().TransformMethodDeclaration(value);
			Performance.Stop(PerformanceConstants.ImplicitInterfaceOptimization);
			DebugTransforms.StopDebugTransform(value);

			// counter1 counts completed outer iterations for the limit check, and changed1 decides
			// whether the outer loop repeats; both are reset only here, once per method.
			int counter1 = 0;
			bool changed1 = false;

			do {
				Performance.Start(StringTable2.DecodeAt204658Len50());
				// Takes a snapshot of the body at the start of the outer iteration, to compare
				// against once the iteration ends. The body is cast to IBlockStatement, so a
				// non-null body of any other type throws InvalidCastException here. When the body
				// is null, the snapshot is null, changed1 ends up false, and the outer loop runs
				// exactly once.
				IStatement clone1 = (value.Body == null) ? null : new Cloner().TransformBlockStatement((IBlockStatement)value.Body);
				Performance.Stop(StringTable2.DecodeAt204658Len50());

				// GenerateIterator returns nothing and rewrites the method in place, which is why
				// value is not reassigned here. Because this sits inside the outer loop, it runs
				// again on every outer iteration while the flag is set.
				if (configuration.OptimizeIterators) {
					DebugTransforms.StartDebugTransform(PerformanceConstants.IteratorOptimization, value);
					Performance.Start(PerformanceConstants.IteratorOptimization);
					GenerateIterator(value);
					Performance.Stop(PerformanceConstants.IteratorOptimization);
					DebugTransforms.StopDebugTransform(value);
				}

				// These two passes run once per outer iteration, before the inner loop, so the
				// inner passes see their output.
				DebugTransforms.StartDebugTransform(PerformanceConstants.CallingFromPreviousBlockToNextLabelOptimization, value);
				Performance.Start(PerformanceConstants.CallingFromPreviousBlockToNextLabelOptimization);
				value = new CallingFromPreviousBlockToNextLabelOptimizer().TransformMethodDeclaration(value);
				Performance.Stop(PerformanceConstants.CallingFromPreviousBlockToNextLabelOptimization);
				DebugTransforms.StopDebugTransform(value);

				DebugTransforms.StartDebugTransform(PerformanceConstants.KillTrailingYieldBreakOptimization, value);
				Performance.Start(PerformanceConstants.KillTrailingYieldBreakOptimization);
				value = new KillTrailingYieldBreak().TransformMethodDeclaration(value);
				Performance.Stop(PerformanceConstants.KillTrailingYieldBreakOptimization);
				DebugTransforms.StopDebugTransform(value);

				// counter2 and changed2 are declared inside the outer loop body, so the inner
				// iteration limit starts again from zero on each outer iteration.
				int counter2 = 0;
				bool changed2 = false;

				do {
					Performance.Start(StringTable2.DecodeAt201074Len50());
					// Takes a snapshot of the body before this inner iteration, for the inner
					// change test. A null body gives a null snapshot, which ends the inner loop
					// after one iteration.
					IStatement clone2 = (value.Body == null) ? null : new Cloner().TransformBlockStatement((IBlockStatement)value.Body);
					Performance.Stop(StringTable2.DecodeAt201074Len50());

					DebugTransforms.StartDebugTransform(PerformanceConstants.MethodInvokeExpressionOptimization, value);
					Performance.Start(PerformanceConstants.MethodInvokeExpressionOptimization);
					value = new MethodInvokeExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.MethodInvokeExpressionOptimization);
					DebugTransforms.StopDebugTransform(value);

					// The nullable pass is skipped entirely when the flag is off; the passes after
					// it then receive the method-invoke pass's output directly.
					if (configuration.OptimizeNullableExpression) {
						DebugTransforms.StartDebugTransform(PerformanceConstants.NullableOptimization, value);
						Performance.Start(PerformanceConstants.NullableOptimization);
						value = new NullableOptimizer().TransformMethodDeclaration(value);
						Performance.Stop(PerformanceConstants.NullableOptimization);
						DebugTransforms.StopDebugTransform(value);
					}

					DebugTransforms.StartDebugTransform(PerformanceConstants.AddressOfExpressionOptimization, value);
					Performance.Start(PerformanceConstants.AddressOfExpressionOptimization);
					value = new AddressOfExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.AddressOfExpressionOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.AddressReferenceExpressionOptimization, value);
					Performance.Start(PerformanceConstants.AddressReferenceExpressionOptimization);
					value = new AddressReferenceExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.AddressReferenceExpressionOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.AssignStatementOptimization, value);
					Performance.Start(PerformanceConstants.AssignStatementOptimization);
					value = new AssignStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.AssignStatementOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.AssignExpressionOptimization, value);
					// This pass starts and stops its timer, like the passes around
					// it.
					Performance.Start(PerformanceConstants.AssignExpressionOptimization);
					value = new AssignExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.AssignExpressionOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.CastExpressionOptimization, value);
					Performance.Start(PerformanceConstants.CastExpressionOptimization);
					value = new CastExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.CastExpressionOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.AddressDereferenceExpressionOptimization, value);
					Performance.Start(PerformanceConstants.AddressDereferenceExpressionOptimization);
					value = new AddressDereferenceExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.AddressDereferenceExpressionOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.SwitchStatementOptimization, value);
					Performance.Start(PerformanceConstants.SwitchStatementOptimization);
					value = new SwitchStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.SwitchStatementOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.IfStatementOptimization, value);
					Performance.Start(PerformanceConstants.IfStatementOptimization);
					value = new IfStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.IfStatementOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.IterationStatementOptimization, value);
					Performance.Start(PerformanceConstants.IterationStatementOptimization);
					value = new IterationStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.IterationStatementOptimization);
					DebugTransforms.StopDebugTransform(value);

					// The literal, object-create and overload passes that the assembly and type
					// paths run once are repeated here on every inner iteration, so they also see
					// expressions produced by the passes before them.
					DebugTransforms.StartDebugTransform(PerformanceConstants.LiteralExpressionOptimization, value);
					Performance.Start(PerformanceConstants.LiteralExpressionOptimization);
					value = new LiteralExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.LiteralExpressionOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.ObjectCreateExpressionOptimization, value);
					Performance.Start(PerformanceConstants.ObjectCreateExpressionOptimization);
					value = new ObjectCreateExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.ObjectCreateExpressionOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.OverloadExpressionOptimization, value);
					Performance.Start(PerformanceConstants.OverloadExpressionOptimization);
					value = new OverloadExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.OverloadExpressionOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.UsingStatementOptimization, value);
					Performance.Start(PerformanceConstants.UsingStatementOptimization);
					value = new UsingStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.UsingStatementOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.LockStatementOptimization, value);
					Performance.Start(PerformanceConstants.LockStatementOptimization);
					value = new LockStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.LockStatementOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.DNMConditionOptimization, value);
					Performance.Start(PerformanceConstants.DNMConditionOptimization);
					value = new DeMorganConditionStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.DNMConditionOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.IfThenStatementOptimization, value);
					Performance.Start(PerformanceConstants.IfThenStatementOptimization);
					value = new IfThenStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.IfThenStatementOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.IfElseStatementOptimization, value);
					Performance.Start(PerformanceConstants.IfElseStatementOptimization);
					value = new IfElseStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.IfElseStatementOptimization);
					DebugTransforms.StopDebugTransform(value);

					// The labeled-statement pass runs twice in each inner iteration: here, after
					// the if/else passes, and again after GotoStatementOptimizer. That lets it act
					// on goto rewriting within the same iteration instead of waiting for the next
					// one.
					DebugTransforms.StartDebugTransform(PerformanceConstants.LabeledStatementOptimization, value);
					Performance.Start(PerformanceConstants.LabeledStatementOptimization);
					value = new LabeledStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.LabeledStatementOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.FixedStatementOptimization, value);
					Performance.Start(PerformanceConstants.FixedStatementOptimization);
					value = new FixedStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.FixedStatementOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.AssignConditionOptimization, value);
					Performance.Start(PerformanceConstants.AssignConditionOptimization);
					value = new AssignConditionStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.AssignConditionOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.GotoBranchStatementOptimization, value);
					Performance.Start(PerformanceConstants.GotoBranchStatementOptimization);
					value = new GotoBranchStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.GotoBranchStatementOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.LiteralSwitchStatementOptimization, value);
					Performance.Start(PerformanceConstants.LiteralSwitchStatementOptimization);
					value = new LiteralSwitchStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.LiteralSwitchStatementOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.ContinueOptimization, value);
					Performance.Start(PerformanceConstants.ContinueOptimization);
					value = new ContinueStatementOpimitzer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.ContinueOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.GotoStatementOptimization, value);
					Performance.Start(PerformanceConstants.GotoStatementOptimization);
					value = new GotoStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.GotoStatementOptimization);
					DebugTransforms.StopDebugTransform(value);

					// Second run of the labeled-statement pass within the inner iteration, placed
					// directly after the goto pass.
					DebugTransforms.StartDebugTransform(PerformanceConstants.LabeledStatementOptimization, value);
					Performance.Start(PerformanceConstants.LabeledStatementOptimization);
					value = new LabeledStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.LabeledStatementOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.DoOptimization, value);
					Performance.Start(PerformanceConstants.DoOptimization);
					value = new DoStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.DoOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.TryCatchFinallyOptimization, value);
					Performance.Start(PerformanceConstants.TryCatchFinallyOptimization);
					value = new TryCatchFinallyStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.TryCatchFinallyOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.BooleanExpressionOptimization, value);
					Performance.Start(PerformanceConstants.BooleanExpressionOptimization);
					value = new BooleanExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.BooleanExpressionOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.UnaryExpressionOptimization, value);
					Performance.Start(PerformanceConstants.UnaryExpressionOptimization);
					value = new UnaryExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.UnaryExpressionOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.BinaryExpressionOptimization, value);
					Performance.Start(PerformanceConstants.BinaryExpressionOptimization);
					value = new BinaryExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.BinaryExpressionOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.ConditionExpressionOptimization, value);
					Performance.Start(PerformanceConstants.ConditionExpressionOptimization);
					value = new ConditionExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.ConditionExpressionOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.ForEachOptimization, value);
					Performance.Start(PerformanceConstants.ForEachOptimization);
					value = new ForEachStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.ForEachOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.MethodReturnOptimization, value);
					Performance.Start(PerformanceConstants.MethodReturnOptimization);
					value = new MethodReturnStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.MethodReturnOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.NullStatementOptimization, value);
					Performance.Start(PerformanceConstants.NullStatementOptimization);
					value = new NullStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.NullStatementOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.EmptyReturnOptimization, value);
					Performance.Start(PerformanceConstants.EmptyReturnOptimization);
					value = new EmptyReturnStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.EmptyReturnOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.TargetExpressionOptimization, value);
					Performance.Start(PerformanceConstants.TargetExpressionOptimization);
					value = new TargetExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.TargetExpressionOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.RemoveCastOptimization, value);
					Performance.Start(PerformanceConstants.RemoveCastOptimization);
					value = new RemoveCastExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.RemoveCastOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.ExpressionStatementOptimization, value);
					Performance.Start(PerformanceConstants.ExpressionStatementOptimization);
					value = new ExpressionStatementOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.ExpressionStatementOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.ArrayCreateInitializerOptimization, value);
					Performance.Start(PerformanceConstants.ArrayCreateInitializerOptimization);
					value = new ArrayCreateInitializerExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.ArrayCreateInitializerOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.ArrayIndexerExpressionOptimization, value);
					Performance.Start(PerformanceConstants.ArrayIndexerExpressionOptimization);
					value = new ArrayIndexerExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.ArrayIndexerExpressionOptimization);
					DebugTransforms.StopDebugTransform(value);

					DebugTransforms.StartDebugTransform(PerformanceConstants.StringObjectCreateExpressionOptimization, value);
					Performance.Start(PerformanceConstants.StringObjectCreateExpressionOptimization);
					value = new StringObjectCreateExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.StringObjectCreateExpressionOptimization);
					DebugTransforms.StopDebugTransform(value);

					// Optional object-create-initializer pass, last in the inner sequence; when
					// the flag is off, the change test compares against the string-object-create
					// pass's output.
					if (configuration.OptimizeObjectCreateInitializerExpression) {
						DebugTransforms.StartDebugTransform(PerformanceConstants.ObjectCreateInitializerOptimization, value);
						Performance.Start(PerformanceConstants.ObjectCreateInitializerOptimization);
						value = new ObjectCreateInitializerExpressionOptimizer().TransformMethodDeclaration(value);
						Performance.Stop(PerformanceConstants.ObjectCreateInitializerOptimization);
						DebugTransforms.StopDebugTransform(value);
					}
					Performance.Start(StringTable2.DecodeAt158700Len56());
					// The inner loop repeats only when a snapshot exists and it is not Equal to
					// the current body. For example, if the first iteration rewrites part of the
					// body, the snapshot differs and a second iteration runs; if that second
					// iteration leaves the body equal to its snapshot, the loop ends. This
					// stopping rule depends on how the statement's Equals compares a clone with
					// the live body.
					changed2 = (clone2 != null) && ! clone2.Equals(value.Body);
					Performance.Stop(StringTable2.DecodeAt158700Len56());

					// The limit is checked whether or not anything changed. counter2 reaches 1
					// after the first iteration, so iterations 1 through 1024 may repeat, and the
					// 1025th runs every pass and then throws InvalidOperationException, even if
					// that last iteration changed nothing.
					if (++counter2 > 1024)
						throw new InvalidOperationException(StringTable2.DecodeAt157688Len58());

					// Timings are written after every inner iteration, not only once the method is
					// done, so a method that loops many times writes many times.
					Performance.Write(PerformanceConstants.FileName);
				}
				while (changed2) ;

				// After the inner loop settles, the goto-block, goto, labeled, switch-break,
				// break/continue and goto-return passes run once per outer iteration. Any change
				// they make shows up in the outer change test and causes another full outer
				// iteration, including a new inner loop.
				DebugTransforms.StartDebugTransform(PerformanceConstants.GotoBlockOptimization, value);
				Performance.Start(PerformanceConstants.GotoBlockOptimization);
				value = new GotoBlockOptimizer().TransformMethodDeclaration(value);
				Performance.Stop(PerformanceConstants.GotoBlockOptimization);
				DebugTransforms.StopDebugTransform(value);

				DebugTransforms.StartDebugTransform(PerformanceConstants.GotoStatementOptimization, value);
				Performance.Start(PerformanceConstants.GotoStatementOptimization);
				value = new GotoStatementOptimizer().TransformMethodDeclaration(value);
				Performance.Stop(PerformanceConstants.GotoStatementOptimization);
				DebugTransforms.StopDebugTransform(value);

				DebugTransforms.StartDebugTransform(PerformanceConstants.LabeledStatementOptimization, value);
				Performance.Start(PerformanceConstants.LabeledStatementOptimization);
				value = new LabeledStatementOptimizer().TransformMethodDeclaration(value);
				Performance.Stop(PerformanceConstants.LabeledStatementOptimization);
				DebugTransforms.StopDebugTransform(value);

				DebugTransforms.StartDebugTransform(PerformanceConstants.SwitchBreakOptimization, value);
				Performance.Start(PerformanceConstants.SwitchBreakOptimization);
				value = new SwitchBreakOptimizer().TransformMethodDeclaration(value);
				Performance.Stop(PerformanceConstants.SwitchBreakOptimization);
				DebugTransforms.StopDebugTransform(value);

				DebugTransforms.StartDebugTransform(PerformanceConstants.BreakContinueOptimization, value);
				Performance.Start(PerformanceConstants.BreakContinueOptimization);
				value = new BreakContinueStatementOptimizer().TransformMethodDeclaration(value);
				Performance.Stop(PerformanceConstants.BreakContinueOptimization);
				DebugTransforms.StopDebugTransform(value);

				DebugTransforms.StartDebugTransform(PerformanceConstants.GotoReturnOptimzation, value);
				Performance.Start(PerformanceConstants.GotoReturnOptimzation);
				value = new GotoReturnStatementOptimizer().TransformMethodDeclaration(value);
				Performance.Stop(PerformanceConstants.GotoReturnOptimzation);
				DebugTransforms.StopDebugTransform(value);

				// The anonymous-method and dynamic-call passes are wrapped in DebugTransforms
				// calls but not in Performance timers, so their time is not recorded under a key
				// of their own.
				if (configuration.OptimizeAnonymousMethodExpression) {
					DebugTransforms.StartDebugTransform(PerformanceConstants.AnonymousMethodOptimizer, value);
					value = new AnonymousMethodOptimizer().TransformMethodDeclaration(value);
					DebugTransforms.StopDebugTransform(value);
				}

				if (configuration.OptimizeDynamic) {
					DebugTransforms.StartDebugTransform(PerformanceConstants.DynamicCallOptimizer, value);
					value = new DynamicCallOptimizer().TransformMethodDeclaration(value);
					DebugTransforms.StopDebugTransform(value);
				}

				// The lambda pass and the object-initializer pass that follows it are both
				// controlled by this one flag; when it is off, neither runs in the outer loop.
				if (configuration.OptimizeLambdaExpression) {
					DebugTransforms.StartDebugTransform(PerformanceConstants.LambdaOptimization, value);
					Performance.Start(PerformanceConstants.LambdaOptimization);
					value = new LambdaExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.LambdaOptimization);
					DebugTransforms.StopDebugTransform(value);

					// Invoke this after having run LambdaExpressionOptimizer
					DebugTransforms.StartDebugTransform(PerformanceConstants.ObjectInitializerOptimization, value);
					Performance.Start(PerformanceConstants.ObjectInitializerOptimization);
					value = new ObjectInitializerOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.ObjectInitializerOptimization);
					DebugTransforms.StopDebugTransform(value);
				}

				// Optional query-expression pass, the last step before the outer change test.
				if (configuration.OptimizeQueryExpression) {
					DebugTransforms.StartDebugTransform(PerformanceConstants.QueryOptimization, value);
					Performance.Start(PerformanceConstants.QueryOptimization);
					value = new QueryExpressionOptimizer().TransformMethodDeclaration(value);
					Performance.Stop(PerformanceConstants.QueryOptimization);
					DebugTransforms.StopDebugTransform(value);
				}

				Performance.Start(StringTable2.DecodeAt148172Len56());
				// Same test as the inner loop, applied to the snapshot taken at the start of the
				// outer iteration. A change made by any step, including GenerateIterator or an
				// inner pass, keeps the outer loop going.
				changed1 = (clone1 != null) && ! clone1.Equals(value.Body);
				Performance.Stop(StringTable2.DecodeAt148172Len56());

				// Works like the inner limit: the 1025th outer iteration throws whatever the
				// result. Since each outer iteration may itself run up to 1024 inner iterations,
				// the total number of pass runs for one method can be very large before either
				// limit is reached.
				if (++counter1 > 1024)
					throw new InvalidOperationException(StringTable2.DecodeAt147322Len58());

				Performance.Write(PerformanceConstants.FileName);
			}
			while (changed1) ;

			// The cleanup stage runs once, after both loops have settled: variable inlining,
			// constructor initializer, statement-expression (the same pass as in the preamble),
			// empty-statement removal, variable declaration, variable initializer, variable
			// declaration again, and variable naming.
			DebugTransforms.StartDebugTransform(PerformanceConstants.VariableInlineOptimization, value);
			Performance.Start(PerformanceConstants.VariableInlineOptimization);
			value = new VariableInlineOptimizer().TransformMethodDeclaration(value);
			Performance.Stop(PerformanceConstants.VariableInlineOptimization);
			DebugTransforms.StopDebugTransform(value);

			DebugTransforms.StartDebugTransform(PerformanceConstants.ConstructorInitializerOptimization, value);
			Performance.Start(PerformanceConstants.ConstructorInitializerOptimization);
			value = new ConstructorInitializerOptimizer().TransformMethodDeclaration(value);
			Performance.Stop(PerformanceConstants.ConstructorInitializerOptimization);
			DebugTransforms.StopDebugTransform(value);

			DebugTransforms.StartDebugTransform(PerformanceConstants.StatementOptimization, value);
			Performance.Start(PerformanceConstants.StatementOptimization);
			value = new StatementExpressionOptimizer().TransformMethodDeclaration(value);
			Performance.Stop(PerformanceConstants.StatementOptimization);
			DebugTransforms.StopDebugTransform(value);

			DebugTransforms.StartDebugTransform(PerformanceConstants.RemoveEmptyStatementOptimization, value);
			Performance.Start(PerformanceConstants.RemoveEmptyStatementOptimization);
			value = new EmptyStatementOptimizer().TransformMethodDeclaration(value);
			Performance.Stop(PerformanceConstants.RemoveEmptyStatementOptimization);
			DebugTransforms.StopDebugTransform(value);

			// The variable-declaration pass runs both before and after the variable-initializer
			// pass, so it also gets to work on the declarations that the initializer pass leaves
			// behind.
			DebugTransforms.StartDebugTransform(PerformanceConstants.VariableDeclarationOptimizer, value);
			Performance.Start(PerformanceConstants.VariableDeclarationOptimizer);
			value = new VariableDeclarationOptimizer().TransformMethodDeclaration(value);
			Performance.Stop(PerformanceConstants.VariableDeclarationOptimizer);
			DebugTransforms.StopDebugTransform(value);

			DebugTransforms.StartDebugTransform(PerformanceConstants.VariableInitializerOptimization, value);
			Performance.Start(PerformanceConstants.VariableInitializerOptimization);
			value = new VariableInitializerOptimizer().TransformMethodDeclaration(value);
			Performance.Stop(PerformanceConstants.VariableInitializerOptimization);
			DebugTransforms.StopDebugTransform(value);

			DebugTransforms.StartDebugTransform(PerformanceConstants.VariableDeclarationOptimizer, value);
			Performance.Start(PerformanceConstants.VariableDeclarationOptimizer);
			value = new VariableDeclarationOptimizer().TransformMethodDeclaration(value);
			Performance.Stop(PerformanceConstants.VariableDeclarationOptimizer);
			DebugTransforms.StopDebugTransform(value);

			// Variable naming comes after every other pass, so it sees the final set of variables
			// once inlining, removal and declaration changes are done.
			DebugTransforms.StartDebugTransform(PerformanceConstants.VariableNameOptimization, value);
			Performance.Start(PerformanceConstants.VariableNameOptimization);
			value = new VariableNameOptimizer().TransformMethodDeclaration(value);
			Performance.Stop(PerformanceConstants.VariableNameOptimization);
			DebugTransforms.StopDebugTransform(value);

			// The base transformer sees the method only after every optimization pass has run, and
			// its result is what this method returns.
			value = base.TransformMethodDeclaration(value);
			// Writes the timings collected for this method, including the cleanup passes, after
			// the base transformer has finished.
			Performance.Write(PerformanceConstants.FileName);

			return value;
		}

		/// <summary>
		/// Rewrites an iterator method in place. IteratorHelper gathers rewrite data,
		/// GetClonedOptimizedMethod supplies processed copies of the methods it needs, the state
		/// transitions are found in the MoveNext copy, and a new block is built from them. The
		/// method's stored block is changed only if every one of these steps returns non-null; any
		/// null result leaves the method untouched.
		/// </summary>
		private void GenerateIterator(IMethodDeclaration value)
		{
			// The callback passes null as the first argument to GetClonedOptimizedMethod, while
			// the MoveNext call below passes the method being rewritten.
			IteratorHelper.IteratorInformation iteratorInformation = IteratorHelper.GatherDataForRewrite(value,
				x => GetClonedOptimizedMethod(null, x));
			if (iteratorInformation != null) {
				IMethodDeclaration memberClone = iteratorInformation.MoveNext;
				// The state transitions are found in methodClone, the result of
				// GetClonedOptimizedMethod, and not in the MoveNext declaration itself.
				IMethodDeclaration methodClone = GetClonedOptimizedMethod(value, memberClone);
				IteratorHelper.BodyAndStateInformation bodyAndStateInformation = IteratorHelper.FindStateTransitions(methodClone, iteratorInformation);
				if (bodyAndStateInformation != null) {
					IBlockStatement originalBlock = iteratorInformation.Block;
					// A null newBlock, like a null result from the two earlier steps, exits
					// without any side effects, so the method, the proxy target and the flags keep
					// their previous state.
					IBlockStatement newBlock = IteratorHelper.ApplyIteratorRewrite(bodyAndStateInformation, iteratorInformation);
					if (newBlock != null) {
						// The original block object is kept and only its contents change: it ends
						// up with a single statement, the new block. Anything that holds a
						// reference to that block sees the rewritten code.
						originalBlock.Statements.Clear();
						originalBlock.Statements.Add(newBlock);
						// Only methods implementing IProxyMethod get a new target, and that target
						// is the MoveNext declaration from the gathered data, not the processed
						// clone.
						IProxyMethod proxyMethod = value as IProxyMethod;
						if (proxyMethod != null)
							proxyMethod.Target = iteratorInformation.MoveNext;

						// Marks the method as an iterator, but only if it implements
						// IMethodIsIterator; for other methods this step does nothing.
						IMethodIsIterator isIterator = value as IMethodIsIterator;
						if (isIterator != null) {
							isIterator.MethodIsIterator = true;
						}

						// The type that gets marked is the type declaring MoveNext; a type that
						// does not implement ICompilerGeneratedClass is left unmarked.
						ICompilerGeneratedClass compilerGeneratedClass = memberClone.DeclaringType as ICompilerGeneratedClass;
						if (compilerGeneratedClass != null) {
							compilerGeneratedClass.ConvertedIntoCode = true;
						}
					}
				}
			}
		}
	}
}
