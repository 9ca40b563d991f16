using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// An XML schema collection of a schema.
	/// </summary>
	public interface IXmlSchemaCollectionCandidate : IDbObject, IQualifiableCandidate
	{
	}
}
