/*
 * Builds the install targets offered for one product from two flags fixed at construction: both
 * hosts together, the Visual Studio feature only, or the SSMS feature only. Each option pairs a
 * user-facing description with the feature names it selects.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Installer.Model.Interfaces;

namespace ZalriLio.Installer.Model
{
	/// <summary>
	/// This class is similar to the VisualStudio CheckBox - the product is satisfiable in multiple different ways.
	/// Instead of a simple checkbox with two states, we are using a radio button list with three possible options.
	/// </summary>
	public class InstallIntoVisualStudioAndSsms : IInstallInto
	{
		private readonly bool m_OfferSsms;
		private readonly bool m_OfferVs;
		private readonly string m_SsmsFeature;
		private readonly string m_VsFeature;

		public InstallIntoVisualStudioAndSsms(bool offerVs, bool offerSsms, string vsFeature, string ssmsFeature)
		{
			m_OfferVs = offerVs;
			m_OfferSsms = offerSsms;
			m_VsFeature = vsFeature;
			m_SsmsFeature = ssmsFeature;
		}

		/// <summary>
		/// The options are built lazily and anew on each enumeration, in this order. With both
		/// flags true it yields three options, and the first lists the SSMS feature before the VS
		/// feature; with one flag true it yields one option; with neither it yields nothing.
		/// </summary>
		public IEnumerable<IInstallIntoOption> CanInstallInto
		{
			get
			{
				if (m_OfferSsms && m_OfferVs)
				{
					yield return new InstallIntoOption(Description(What.Both), m_SsmsFeature, m_VsFeature);
				}
				if (m_OfferVs)
				{
					yield return new InstallIntoOption(Description(What.VsOnly), m_VsFeature);
				}
				if (m_OfferSsms)
				{
					yield return new InstallIntoOption(Description(What.SsmsOnly), m_SsmsFeature);
				}
			}
		}


		private string Description(What what)
		{
			switch (what)
			{
				case What.Both:
					return UserFacingStrings.InstallIntoVisualStudioAndSsms_Description_Both;
				case What.VsOnly:
					return UserFacingStrings.InstallIntoVisualStudioAndSsms_Description_VS;
				case What.SsmsOnly:
					return UserFacingStrings.InstallIntoVisualStudioAndSsms_Description_SSMS;
				default:
					// CanInstallInto passes only the three defined values, so it never reaches
					// this case.
					throw new ArgumentOutOfRangeException(nameof(what), what, null);
			}
		}

		private enum What
		{
			Both,
			VsOnly,
			SsmsOnly
		}

		private class InstallIntoOption : IInstallIntoOption
		{
			public InstallIntoOption(string description, params string[] features)
			{
				Description = description;
				Features = features;
			}

			public string Description { get; }

			public IEnumerable<string> Features { get; }
		}
	}
}
