/*
 * Base type for every sync issue: it holds the issue type, the chosen resolution and any data the
 * user entered, and maps them to display text. Subclasses define the allowed resolutions and the
 * warnings their current resolution implies; the ResolutionType setter enforces the allowed list.
 * Header and warning text come from the IssueText resources, falling back to enum names when no
 * case matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using ZalriLio.Oracle.SchemaCompare.Actions.Text;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
	public abstract class Issue
	{
		public abstract string Name { get; }

		public abstract IList<ResolutionType> GetValidResolutionTypes();

		public abstract ICollection<Warning> GetWarnings();

		/// <summary>
		/// Until a subclass constructor assigns ResolutionType, this field holds the enum's default
		/// value, which is not checked against the valid list.
		/// </summary>
		private ResolutionType m_ResolutionType;

		internal Issue(IssueType type)
		{
			IssueType = type;
		}

		public IssueType IssueType { get; private set; }

		public ResolutionType ResolutionType
		{
			get { return m_ResolutionType; }
			set
			{
				// GetValidResolutionTypes is called on every set, so a subclass override must not
				// depend on state its constructor assigns after setting the resolution. An invalid
				// value throws ArgumentOutOfRangeException and leaves the old value in place.
				if (!GetValidResolutionTypes().Contains(value))
					throw new ArgumentOutOfRangeException(
						nameof(value), 
						"value is not a valid ResolutionType for this Issue");

				m_ResolutionType = value;
			}
		}

		public bool AcceptsData
		{
			get { return m_ResolutionType == ResolutionType.InputData; }
		}

		/// <summary>
		/// Set by callers and never validated; its meaning depends on the resolution, for example
		/// the value to insert when InputData is chosen.
		/// </summary>
		public string Data { get; set; }

		public string HeaderText
		{
			get
			{
				switch (IssueType)
				{
					case IssueType.InsertNotNull:
						return IssueText.InsertNotNullHeader;
					case IssueType.DatatypeConversion:
						return IssueText.DatatypeConversionHeader;
					case IssueType.LossScalePrecision:
						return IssueText.LossScalePrecisionHeader;
					case IssueType.TargetUserDoesNotExist:
						return IssueText.TargetUserDoesNotExistHeader;
					case IssueType.GrantorIsNotObjectOwner:
						return IssueText.GrantorIsNotObjectOwnerHeader;
					case IssueType.GrantTargetMissing:
						return IssueText.GrantTargetMissingHeader;
					case IssueType.ConstraintNameAlreadyInTarget:
						return IssueText.ConstraintNameAlreadyInTargetHeader;
					case IssueType.IndexNameAlreadyInTarget:
						return IssueText.IndexNameAlreadyInTargetHeader;
					case IssueType.ClustersNotSupported:
						return IssueText.ClustersNotSupportedHeader;
				}

				// Types without a case return their enum name, so GrantRedundant gives
				// "GrantRedundant".
				return IssueType.ToString();
			}
		}

		public string WarningText
		{
			get
			{
				switch (ResolutionType)
				{
					case ResolutionType.Skip:
						return IssueText.IssueIgnoredMessage;
					case ResolutionType.InputData:
						return IssueText.SpecifyValueMessage;
					case ResolutionType.Include:
						// Include builds the key from the issue type, so ClustersNotSupported
						// gives SkipClustersNotSupported; when GetString returns null for that
						// key, the generic SkipMessage is used.
						ResourceManager rm = IssueText.ResourceManager;
						string skipKeyPrefix = "Skip";
						return rm.GetString(skipKeyPrefix + IssueType) ?? IssueText.SkipMessage;
					case ResolutionType.UseSystemName:
						return IssueText.UseSystemNameMessage;
					case ResolutionType.AllowNull:
						return IssueText.AllowNullMessage;
				}

				// Any resolution without a case returns its enum name.
				return ResolutionType.ToString();
			}
		}
	}
}
