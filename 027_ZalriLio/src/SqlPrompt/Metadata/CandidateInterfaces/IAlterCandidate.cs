/*
 * Describes a database object candidate that supplies its create, alter and drop scripts and a
 * scripter.
 */
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Scripting;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface IAlterCandidate : ICandidateWithCreateScript, IDbObject
	{
		IObjectScripter GetObjectScripter();
		string GetAlterScript();
		string GetDropScript();
	}
}
