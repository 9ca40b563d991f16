/*
 * Autocomplete candidate for a server login: it only passes its name to the base class, reports
 * the Login object type and shows the login icon.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	class LoginCandidate : CandidateBase, ILoginCandidate
	{
		public LoginCandidate(string name)
			: base(name)
		{
		}

		public override SqlPromptObjectType ObjectType => SqlPromptObjectType.Login;

		public override Image GetImage()
		{
			return ResourceCache<Icons>.GetBitmap("LoginNormal");
		}
	}
}
