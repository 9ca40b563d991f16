/*
 * Represents an XML schema collection candidate built from a name and its owning schema. Owner
 * returns that schema, ObjectType is XmlSchemaCollection, and GetImage loads its icon from the
 * resource cache.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
  internal class XmlSchemaCollectionCandidate : QualifiableCandidateBase,IXmlSchemaCollectionCandidate
  {
    private readonly ISchemaCandidate _owner;
    public override IDbObject Owner => _owner;

    public XmlSchemaCollectionCandidate(string name, ISchemaCandidate schema)
      : base(name)
    {
      _owner = schema;
    }

    public override SqlPromptObjectType ObjectType => SqlPromptObjectType.XmlSchemaCollection;

    public override Image GetImage() => ResourceCache<Icons>.GetBitmap("XMLSchemaCollNormal");
  }
}
