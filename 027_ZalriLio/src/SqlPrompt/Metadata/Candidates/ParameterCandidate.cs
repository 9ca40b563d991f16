/*
 * Completion candidate for a parameter, reporting its type details by delegating to the supplied
 * IDataType. The constructor registers the new object with its owner when one is given.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
  public class ParameterCandidate : CandidateBase, IParameterCandidate
  {
    private readonly IDataType datatype;
    private readonly bool isOutput;
    private readonly short length;
    private readonly short color;
    private string description;

    public ParameterCandidate(string name, IDataType datatype, IParameterHolder owner, bool isOutput, short length,
      short colOrder)
      : base(name)
    {
      this.datatype = datatype;
      this.isOutput = isOutput;
      // AddParameter runs before length and colOrder are stored, so during that call Length and
      // ParameterOrder still read 0.
      if (owner != null)
        owner.AddParameter(this);
      this.length = length;
      this.color = colOrder;
    }

    public override SqlPromptObjectType ObjectType
    {
      get { return SqlPromptObjectType.Parameter; }
    }

    public override Image GetImage()
    {
      return Icons.VariableNormal;
    }

    public bool IsOutputParameter
    {
      get { return isOutput; }
    }

    /// <summary>
    /// Returns the colOrder value given to the constructor, stored in the field named color.
    /// </summary>
    public int ParameterOrder
    {
      get { return color; }
    }

    public string Default
    {
      get
      {
        // A non-scalar data type has no default of its own here, so the literal NULL is reported.
        return datatype is IScalarDataType ? ((IScalarDataType)datatype).Default : "NULL";
      }
    }

    public IDataType DataType
    {
      get { return datatype; }
    }

    public int Length
    {
      get { return length; }
    }

    public bool Parametrizable
    {
      // Only scalar data types can be parametrizable; any other data type gives false.
      get { return datatype is IScalarDataType && ((IScalarDataType)datatype).Parametrizable; }
    }

    public IDbObject Owner
    {
      get { return null; }
    }

    public string Description
    {
      get { return description; }
      set { description = value; }
    }

    public string TypeName
    {
      get { return datatype.TypeName; }
    }

    public bool IsScalar
    {
      get { return datatype.IsScalar; }
    }

    public bool IsTableValued
    {
      get { return datatype.IsTableValued; }
    }
  }
}
