using System;
using System.Collections;
using Reflector.CodeModel;
using Reflector.CodeModel.Visitor;

namespace Reflector.Disassembler
{
 internal static class UtilityVisitors
 {
  /// <summary>
  /// Visit a tree first, then query counts. Keys are resolved declarations, so distinct references
  /// to one variable add to the same count.
  /// </summary>
  internal class VariableReferenceCounter : Visitor
  {
   private readonly Hashtable table = new Hashtable();

   public int GetVariableReferenceCount(IVariableDeclaration value)
   {
    // A declaration that was never seen reports 0.
    if (table.Contains(value)) return (int)table[value];
    return 0;
   }

   public override void VisitVariableReference(IVariableReference value)
   {
    IVariableDeclaration variableDeclaration = value.Resolve();

    if (table.Contains(variableDeclaration))
    {
     int count = (int)table[variableDeclaration];
     table[variableDeclaration] = (count + 1);
    }
    else
    {
     table.Add(variableDeclaration, 1);
    }
   }
  }

  /// <summary>
  /// Only one of variable, argument or property is set, depending on the constructor, so only that
  /// kind of reference is replaced.
  /// </summary>
  internal class VariableReferenceTransformer : Transformer
  {
   private IVariableReferenceExpression variable;
   private IArgumentReferenceExpression argument;
   private IPropertyReferenceExpression property;
   private IExpression target;

   public VariableReferenceTransformer(IVariableReferenceExpression variable, IExpression target)
   {
    this.variable = variable;
    this.argument = null;
    this.property = null;
    this.target = target;
   }

   public VariableReferenceTransformer(IArgumentReferenceExpression argument, IExpression target)
   {
    this.variable = null;
    this.argument = argument;
    this.property = null;
    this.target = target;
   }

   public VariableReferenceTransformer(IPropertyReferenceExpression property, IExpression target)
   {
    this.variable = null;
    this.argument = null;
    this.property = property;
    this.target = target;
   }

   public override IExpression TransformVariableReferenceExpression(IVariableReferenceExpression value)
   {
    if ((target != null) && (variable != null) && (variable.Equals(value)))
    {
     // A new clone is made for each match so that no two places in the tree share the same target
     // node.
     return new Cloner().TransformExpression(target);
    }
    return base.TransformVariableReferenceExpression(value);
   }

   public override IExpression TransformArgumentReferenceExpression(IArgumentReferenceExpression value)
   {
    if ((target != null) && (argument != null) && (argument.Equals(value)))
    {
     return new Cloner().TransformExpression(target);
    }
    return base.TransformArgumentReferenceExpression(value);
   }

   public override IExpression TransformPropertyReferenceExpression(IPropertyReferenceExpression value)
   {
    if ((target != null) && (property != null) && (property.Equals(value)))
    {
     return new Cloner().TransformExpression(target);
    }
    return base.TransformPropertyReferenceExpression(value);
   }
  }

  /// <summary>
  /// Reports whether the variable is read after a starting point and before an assignment that
  /// overwrites it. Any such assignment, wherever the walk finds it, counts unless it is inside a
  /// condition or loop, where it might not run.
  /// </summary>
  internal class VariableReferenceUsage : Visitor
  {
   /// <summary>
   /// Set when the first tracked reference is found; it stays set.
   /// </summary>
   private bool used;
   /// <summary>
   /// True while references to the variable count as uses.
   /// </summary>
   private bool tracking;
   /// <summary>
   /// True inside condition and loop statements, so assignments there do not stop tracking.
   /// </summary>
   private bool skip;
   private readonly IVariableDeclaration variableDeclaration;
   private IStatement startStatement;
   private IExpression startExpression;

   private VariableReferenceUsage(IVariableDeclaration variableDeclaration, IStatement startStatement)
   {
    this.variableDeclaration = variableDeclaration;
    this.startStatement = startStatement;
    this.startExpression = null;
   }

   private VariableReferenceUsage(IVariableDeclaration variableDeclaration, IExpression startExpression)
   {
    this.variableDeclaration = variableDeclaration;
    this.startExpression = startExpression;
    this.startStatement = null;
   }

   public static bool IsUsed(IVariableDeclaration variableDeclaration, IStatement startStatement, IMethodDeclaration methodDeclaration)
   {
    VariableReferenceUsage visitor = new VariableReferenceUsage(variableDeclaration, startStatement);
    visitor.VisitMethodDeclaration(methodDeclaration);
    return visitor.Used;
   }

   public static bool IsUsed(IVariableDeclaration variableDeclaration, IExpression startExpression, IMethodDeclaration methodDeclaration)
   {
    VariableReferenceUsage visitor = new VariableReferenceUsage(variableDeclaration, startExpression);
    visitor.VisitMethodDeclaration(methodDeclaration);
    return visitor.Used;
   }

   public static bool IsUsed(IVariableDeclaration variableDeclaration, IBlockStatement blockStatement)
   {
    // The block overload tracks from the start of the block.
    VariableReferenceUsage visitor = new VariableReferenceUsage(variableDeclaration, blockStatement) {tracking = true};
    visitor.VisitBlockStatement(blockStatement);
    return visitor.Used;
   }

   private bool Used
   {
    get { return used; }
   }

   public override void VisitStatement(IStatement value)
   {
    bool found = false;
    if (startStatement != null)
    {
     found = (value == startStatement);
    }

    // Tracking starts only after the start statement has been fully visited, so references inside
    // that statement itself are not counted.
    base.VisitStatement(value);

    if (found)
    {
     // Clearing startStatement makes sure tracking is switched on only once.
     tracking = found;
     startStatement = null;
    }
   }

   public override void VisitExpression(IExpression value)
   {
    bool found = false;
    if (startExpression != null)
    {
     found = (value == startExpression);
    }

    base.VisitExpression(value);

    if (found)
    {
     tracking = found;
     startExpression = null;
    }
   }

   public override void VisitAssignExpression(IAssignExpression value)
   {
    // The right-hand side is visited first, so in x = x + 1 the read of x counts before the
    // assignment ends tracking.
    base.VisitExpression(value.Expression);

    if (skip == false)
    {
     IVariableReferenceExpression vre = value.Target as IVariableReferenceExpression;
     if (vre != null)
     {
      IVariableDeclaration variable = vre.Variable.Resolve();
      if (variableDeclaration.Equals(variable))
      {
       tracking = false;
      }
     }
    }

    // The target is visited after tracking may have stopped, so a plain assignment target does not
    // count as a use.
    base.VisitExpression(value.Target);
   }

   public override void VisitVariableReference(IVariableReference value)
   {
    // After the first use, tracking is switched off so the result stays true.
    if ((tracking) && (value.Resolve().Equals(variableDeclaration)))
    {
     used = true;
     tracking = false;
    }
    base.VisitVariableReference(value);
   }

   /// <summary>
   /// Saves and restores skip so nested constructs restore the outer setting on exit; the loop
   /// overrides below do the same.
   /// </summary>
   public override void VisitConditionStatement(IConditionStatement value)
   {
    bool saveSkip = skip;
    skip = true;
    base.VisitConditionStatement(value);
    skip = saveSkip;
   }

   public override void VisitForEachStatement(IForEachStatement value)
   {
    bool saveSkip = skip;
    skip = true;
    base.VisitForEachStatement(value);
    skip = saveSkip;
   }

   public override void VisitForStatement(IForStatement value)
   {
    bool saveSkip = skip;
    skip = true;
    base.VisitForStatement(value);
    skip = saveSkip;
   }

   public override void VisitWhileStatement(IWhileStatement value)
   {
    bool saveSkip = skip;
    skip = true;
    base.VisitWhileStatement(value);
    skip = saveSkip;
   }

   public override void VisitDoStatement(IDoStatement value)
   {
    bool saveSkip = skip;
    skip = true;
    base.VisitDoStatement(value);
    skip = saveSkip;
   }
  }

  /// <summary>
  /// Counts the break statements in a visited tree. Visits to while, do, for and foreach loops do
  /// nothing, so breaks belonging to nested loops are not counted.
  /// </summary>
  internal class BreakStatementCounter : Visitor
  {
   private int m_Count;

   public int Count
   {
    get { return m_Count; }
   }

   public override void VisitWhileStatement(IWhileStatement value) {}
   public override void VisitDoStatement(IDoStatement value) {}
   public override void VisitForStatement(IForStatement value) {}
   public override void VisitForEachStatement(IForEachStatement value) {}

   public override void VisitBreakStatement(IBreakStatement value)
   {
    m_Count++;
   }
  }

  internal class ExpressionCounter : Visitor
  {
   private readonly IExpression m_Expression;

   public ExpressionCounter(IExpression value)
   {
    m_Expression = value;
   }

   /// <summary>
   /// Counts a match and still descends into it, so equal expressions nested inside a match are
   /// counted as well.
   /// </summary>
   public override void VisitExpression(IExpression value)
   {
    if (m_Expression.Equals(value)) m_Count++;
    base.VisitExpression(value);
   }

   private int m_Count;

   public int Count
   {
    get { return m_Count; }
   }
  }

  /// <summary>
  /// Replaces only the first expression equal to source; clearing m_Target stops later matches. The
  /// target instance itself is inserted, not a clone.
  /// </summary>
  internal class ExpressionTransformer : Transformer
  {
   private readonly IExpression m_Source;
   private IExpression m_Target;

   public ExpressionTransformer(IExpression source, IExpression target)
   {
    m_Source = source;
    m_Target = target;
   }

   public override IExpression TransformExpression(IExpression value)
   {
    if ((m_Target != null) && m_Source.Equals(value))
    {
     IExpression result = m_Target;
     m_Target = null;
     return result;
    }
    return base.TransformExpression(value);
   }
  }

  /// <summary>
  /// Reports whether a block contains an assignment to the variable, or a unary expression applied
  /// directly to a reference to it.
  /// </summary>
  internal class VariableReferencePossiblyAssigned : Visitor
  {
   private readonly IVariableDeclaration m_Variable;
   private bool m_Found;

   private VariableReferencePossiblyAssigned(IVariableDeclaration variable)
   {
    m_Variable = variable;
   }

   public static bool IsVariableChanged(IVariableDeclaration variable, IBlockStatement statement)
   {
    VariableReferencePossiblyAssigned visitor = new VariableReferencePossiblyAssigned(variable);
    visitor.VisitBlockStatement(statement);
    return visitor.m_Found;
   }

   public override void VisitUnaryExpression(IUnaryExpression value)
   {
    IVariableReferenceExpression vre = value.Expression as IVariableReferenceExpression;
    // A match stops descent into this expression, but the visit still continues through the rest
    // of the tree.
    if ((vre != null) && vre.Variable.Equals(m_Variable))
    {
     m_Found = true;
     return;
    }
    base.VisitUnaryExpression(value);
   }

   public override void VisitAssignExpression(IAssignExpression value)
   {
    IVariableReferenceExpression vre = value.Target as IVariableReferenceExpression;
    // The target reference is resolved to its declaration before it is compared.
    if ((vre != null) && (m_Variable.Equals(vre.Variable.Resolve())))
    {
     m_Found = true;
     return;
    }
    base.VisitAssignExpression(value);
   }
  }
 }
}
