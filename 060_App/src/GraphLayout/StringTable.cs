/*
 * Holds the text constants, the signature check and the file reading that together validate a
 * component license. LicenseFileReader finds a license file beside the assembly and flattens its
 * leaf elements into a pipe-separated key|value string. LicenseValidator.Validate parses that
 * string into a dictionary and checks it in a fixed order: signature and product, expiry, version,
 * then license kind. The first outcome is cached in a static field, so later calls return it
 * without reading their argument. Most texts come from StringTable, whose static constructor
 * passes each stored literal through Decode when the type is first used.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GraphLayout
{
	internal static class StringTable
	{
		/// <summary>
		/// Same value as the 4.0 literal that CheckVersion compares versions against.
		/// </summary>
		internal const double MajorVersionLimit = 4;

		/// <summary>
		/// Same value as the 1.0 literal that CheckSignatureAndProduct requires of the trial flag.
		/// </summary>
		internal const double TrialFlagValue = 1;

		internal static readonly string SignatureInvalidMessage;

		internal static readonly string SpareMessage1;

		internal static readonly string DefaultDays;

		internal static readonly string EmptyFieldValue;

		internal static readonly string LicenseNotValidMessage;

		internal static readonly string ValidPrefix;

		internal static readonly string GenericErrorMessage;

		internal static readonly string ConfigMissingMessage;

		internal static readonly string SpareMessage8;

		internal static readonly string SpareMessage9;

		internal static readonly string SpareMessage10;

		internal static readonly string SpareMessage11;

		internal static readonly string SpareMessage12;

		internal static readonly string ExpiredMessage;

		internal static readonly string DaysRemainingFormat;

		internal static readonly string MissingVersionMessage;

		internal static readonly string OutdatedMessage;

		internal static readonly string SpareMessage17;

		internal static readonly string SpareMessage18;

		internal static readonly string SpareMessage19;

		internal static readonly string ProductIdentifier;

		internal static readonly string SpareLabel21;

		internal static readonly string SpareLabel22;

		internal static readonly string RootElementName;

		internal static readonly string BooleanFlagKey;

		internal static readonly string SignatureKey;

		internal static readonly string ProductKey;

		internal static readonly string TemplateKey;

		internal static readonly string ExpiryKey;

		internal static readonly string DaysUnitPlural;

		internal static readonly string DaysUnitSingular;

		internal static readonly string VersionKey;

		internal static readonly string SpareLabel32;

		internal static readonly string DateKey;

		internal static readonly string KindKey;

		internal static readonly string StatusKey;

		internal static readonly string TrialFlagKey;

		internal static readonly string KindValue37;

		internal static readonly string KindValue38;

		internal static readonly string TrialKindValue;

		internal static readonly string KindValue40;

		internal static readonly string KindValue41;

		internal static readonly string SpareValue42;

		internal static readonly string ValuePlaceholder;

		internal static readonly string DaysPlaceholder;

		internal static readonly string SpareValue45;

		internal static readonly string LicenseFileName;

		internal static readonly string LicenseFileNameFallback;

		internal static readonly string SpareTemplate48;

		internal static readonly string SpareTemplate49;

		internal static readonly string HeaderText;

		/// <summary>
		/// Decimal digits that VerifySignature parses into the modulus it uses together with the
		/// exponent 65537.
		/// </summary>
		internal static readonly string PublicModulus;

		internal static readonly string ExpectedProduct;

		internal static readonly string ExpectedFlagValue;

		internal static readonly string CutoffDate;

		/// <summary>
		/// Moves each digit and ASCII letter one place forward and wraps at the end of its range.
		/// All other characters are copied unchanged: '3' becomes '4', '9' becomes '0', 'A' becomes
		/// 'B' and 'z' becomes 'a'. A null argument gives null.
		/// </summary>
		private static string Decode(string text)
		{
			if (text == null)
			{
				return null;
			}
			StringBuilder stringBuilder = new StringBuilder(text.Length);
			foreach (char chr in text)
			{
				if (chr == '9')
				{
					stringBuilder.Append('0');
				}
				else if (chr >= '0' && chr < '9')
				{
					stringBuilder.Append((char)((int)chr + 1));
				}
				else if (chr == 'Z')
				{
					stringBuilder.Append('A');
				}
				else if (chr == 'z')
				{
					stringBuilder.Append('a');
				}
				else if (chr >= 'A' && chr < 'Z')
				{
					stringBuilder.Append((char)((int)chr + 1));
				}
				else if (chr >= 'a' && chr < 'z')
				{
					stringBuilder.Append((char)((int)chr + 1));
				}
				else
				{
					stringBuilder.Append(chr);
				}
			}
			return stringBuilder.ToString();
		}

		internal static void ReservedHook(string value)
		{
		}

		/// <summary>
		/// Runs once, before any member is first used. HeaderText and PublicModulus are stored as
		/// written, without Decode. ExpectedProduct ends up null because Decode returns null for
		/// null.
		/// </summary>
		static StringTable()
		{
			SignatureInvalidMessage = Decode("");
			SpareMessage1 = Decode("");
			DefaultDays = Decode("");
			EmptyFieldValue = Decode("");
			LicenseNotValidMessage = Decode("");
			ValidPrefix = Decode("");
			GenericErrorMessage = Decode("");
			ConfigMissingMessage = Decode("Mn khbdmrd ehkd entmc!");
			SpareMessage8 = Decode("");
			SpareMessage9 = Decode("");
			SpareMessage10 = Decode("Xntq khbdmrd hr mns uzkhc enq sgd cnlzhm {9}. Zkknvdc cnlzhm(r): {0}.");
			SpareMessage11 = Decode("");
			SpareMessage12 = Decode("xEhkdr.MDS {9} Cdudknodq Khbdmrd");
			ExpiredMessage = Decode("Xntq xEhkdr.MDS khbdmrd gzr dwohqdc.");
			DaysRemainingFormat = Decode("Khbdmrd hr uzkhc. {9} {0} qdlzhmhmf.");
			MissingVersionMessage = Decode("");
			OutdatedMessage = Decode("Khbdmrd hr mns uzkhc enq sghr udqrhnm ne xEhkdr.MDS. Rtarbqhoshnm dwohqdc");
			SpareMessage17 = Decode("");
			SpareMessage18 = Decode("");
			SpareMessage19 = Decode("");
			ProductIdentifier = Decode("xEhkdr.MDS");
			SpareLabel21 = Decode("");
			SpareLabel22 = Decode("");
			RootElementName = Decode("");
			BooleanFlagKey = Decode("");
			SignatureKey = Decode("jdx");
			ProductKey = Decode("");
			TemplateKey = Decode("");
			ExpiryKey = Decode("dwohqdr");
			DaysUnitPlural = Decode("czxr");
			DaysUnitSingular = Decode("czx");
			VersionKey = Decode("");
			SpareLabel32 = Decode("czsd");
			DateKey = Decode("rtarbqhoshnm");
			KindKey = Decode("sxod");
			StatusKey = Decode("");
			TrialFlagKey = Decode("");
			KindValue37 = Decode("");
			KindValue38 = Decode("oqnidbs");
			TrialKindValue = Decode("");
			KindValue40 = Decode("duzk");
			KindValue41 = Decode("rhsd");
			SpareValue42 = Decode("");
			ValuePlaceholder = Decode("");
			DaysPlaceholder = Decode("");
			SpareValue45 = Decode("");
			LicenseFileName = Decode("xVnqjr.xEhkdrMDS.CdudknoldmsKhbdmrd.wlk");
			LicenseFileNameFallback = Decode("");
			SpareTemplate48 = Decode("sgqnv mdv Dqqnq(\"{9}\");");
			SpareTemplate49 = Decode("");
			HeaderText = "agdjAEIbnnaeabmfaudfm_~+*+~_%57)%4123(30*###";
			PublicModulus = "103941711693688048219079276766407487056767221733927537678925251602111997481186675015837581463260605070402816563896590401012186441472814368116015746826949549699148584086308729728059035562290693380374540685362715907971592689848945789970123655288526575306871867571764637153394465484011101238679628507083543649309";
			ExpectedProduct = Decode(null);
			ExpectedFlagValue = Decode("");
			CutoffDate = Decode("98/92/1909");
		}
	}


	/// <summary>
	/// Turns a license string into one cached ValidationResult. Every member is static and shares
	/// the result field.
	/// </summary>
	internal sealed class LicenseValidator
	{
		internal enum LicenseKind
		{
			Invalid = 2,

			Perpetual = -41,

			Trial = 41
		}

		/// <summary>
		/// Carries a kind and two texts. Its ToString reports the texts as a side effect instead of
		/// returning them.
		/// </summary>
		internal sealed class ValidationResult
		{
			private readonly string primaryText;

			private readonly LicenseKind kind;

			private readonly string secondaryText;

			/// <summary>
			/// Shared by every instance. It starts as Invalid and is set to Trial by each
			/// constructor.
			/// </summary>
			private static LicenseKind lastKind = LicenseKind.Invalid;

			internal LicenseKind GetKind()
			{
				return this.kind;
			}

			/// <summary>
			/// The first instance keeps the kind passed in. Each constructor then sets lastKind to
			/// Trial, so every later instance records Invalid whatever kind it is given.
			/// </summary>
			internal ValidationResult(LicenseKind kind, string primaryText, string secondaryText)
			{
				this.kind = ValidationResult.lastKind == LicenseKind.Trial ? LicenseKind.Invalid : kind;
				this.primaryText = primaryText;
				this.secondaryText = secondaryText;
				ValidationResult.lastKind = LicenseKind.Trial;
			}

			internal string GetPrimaryText()
			{
				return this.primaryText;
			}

			internal string GetSecondaryText()
			{
				return this.secondaryText;
			}

			/// <summary>
			/// For each non-empty text, starts one thread that writes it to standard error and
			/// another that passes it to Trace.Write. The output can therefore interleave and
			/// appear after the call returns, and the returned string is always empty.
			/// </summary>
			public override string ToString()
			{
				if (!string.IsNullOrEmpty(this.GetPrimaryText()))
				{
					new Thread(new ParameterizedThreadStart(Console.Error.Write)).Start(this.GetPrimaryText());
					new Thread(new ParameterizedThreadStart(LicenseValidator.WriteTrace)).Start(this.GetPrimaryText());
				}
				if (!string.IsNullOrEmpty(this.GetSecondaryText()))
				{
					new Thread(new ParameterizedThreadStart(Console.Error.Write)).Start(this.GetSecondaryText());
					new Thread(new ParameterizedThreadStart(LicenseValidator.WriteTrace)).Start(this.GetSecondaryText());
				}
				return "";
			}
		}

		/// <summary>
		/// Pairs a value with its position in the parsed string. Ordering compares positions only,
		/// which lets AppendXml rebuild the fields in their original order.
		/// </summary>
		internal class LicenseEntry : IComparable
		{
			private string value;

			private int order;

			public LicenseEntry(string value, int order)
			{
				this.value = value;
				this.order = order;
			}

			public string GetValue()
			{
				return this.value;
			}

			public int GetOrder()
			{
				return this.order;
			}

			public override string ToString()
			{
				return this.value;
			}

			/// <summary>
			/// The argument must be a LicenseEntry: any other type throws InvalidCastException, and
			/// null fails when GetOrder is called on it.
			/// </summary>
			public int CompareTo(object o)
			{
				return this.GetOrder().CompareTo(((LicenseEntry)o).GetOrder());
			}
		}

		/// <summary>
		/// Lets List.Sort order dictionary keys by their entries. Both keys must exist in
		/// dictionary, or the indexer throws KeyNotFoundException.
		/// </summary>
		private sealed class KeyComparer
		{
			public IDictionary<string, LicenseEntry> dictionary;

			public int CompareByKey(string first, string second)
			{
				LicenseEntry firstEntry = this.dictionary[first];
				LicenseEntry secondEntry = this.dictionary[second];
				return firstEntry.CompareTo(secondEntry);
			}
		}

		/// <summary>
		/// Set by the first Evaluate call and never cleared, so it caches the outcome for the whole
		/// process.
		/// </summary>
		private static ValidationResult result;

		private static void WriteTrace(object value)
		{
			Trace.Write(value);
		}

		/// <summary>
		/// After the first call this returns the cached result, and any data passed later is
		/// ignored.
		/// </summary>
		internal static ValidationResult Validate(string data)
		{
			LicenseValidator.Evaluate(data);
			return LicenseValidator.result;
		}

		internal static bool HasNoResult()
		{
			return LicenseValidator.result == null;
		}

		/// <summary>
		/// Each check hands back its message through text, and the first check that fails fixes the
		/// result. The ToString call after each assignment is what emits the result's texts.
		/// </summary>
		private static void Evaluate(string data)
		{
			if (LicenseValidator.result != null)
			{
				return;
			}
			// A null dictionary means the data was null or could not be split into whole key/value
			// pairs.
			IDictionary<string, LicenseValidator.LicenseEntry> idictionary = LicenseValidator.ParseLicenseData(data);
			if (idictionary != null)
			{
				try
				{
					string text;
					if (!LicenseValidator.CheckSignatureAndProduct(idictionary, out text))
					{
						LicenseValidator.result = new LicenseValidator.ValidationResult(LicenseValidator.LicenseKind.Invalid, text, text);
						LicenseValidator.result.ToString();
					}
					else if (LicenseValidator.IsExpired(idictionary, out text))
					{
						LicenseValidator.result = new LicenseValidator.ValidationResult(LicenseValidator.LicenseKind.Invalid, text, text);
						LicenseValidator.result.ToString();
					}
					else if (!LicenseValidator.CheckVersion(idictionary, out text))
					{
						LicenseValidator.result = new LicenseValidator.ValidationResult(LicenseValidator.LicenseKind.Invalid, text, text);
						LicenseValidator.result.ToString();
					}
					else
					{
						LicenseValidator.LicenseKind enum2 = LicenseValidator.DetermineKind(idictionary, out text);
						if (enum2 == LicenseValidator.LicenseKind.Invalid)
						{
							LicenseValidator.result = new LicenseValidator.ValidationResult(LicenseValidator.LicenseKind.Invalid, text, text);
							LicenseValidator.result.ToString();
						}
						else
						{
							// DetermineKind leaves text empty for both accepted kinds, so a trial
							// result has no primary text to report. BuildMessage returns null when
							// there is no template, and then nothing is written at all.
							string message = LicenseValidator.BuildMessage(idictionary, enum2);
							if (enum2 == LicenseValidator.LicenseKind.Trial)
							{
								LicenseValidator.result = new LicenseValidator.ValidationResult(enum2, text, message);
								LicenseValidator.result.ToString();
							}
							else
							{
								LicenseValidator.result = new LicenseValidator.ValidationResult(enum2, StringTable.ValidPrefix + ": " + message, message);
								LicenseValidator.result.ToString();
							}
						}
					}
				}
				catch (Exception)
				{
					// Exceptions thrown while parsing dates, numbers or hex digits in any check
					// end here with the generic message.
					LicenseValidator.result = new LicenseValidator.ValidationResult(LicenseValidator.LicenseKind.Invalid, StringTable.GenericErrorMessage, StringTable.GenericErrorMessage);
					LicenseValidator.result.ToString();
				}
			}
			else
			{
				LicenseValidator.result = new LicenseValidator.ValidationResult(LicenseValidator.LicenseKind.Invalid, StringTable.ConfigMissingMessage, StringTable.ConfigMissingMessage);
				LicenseValidator.result.ToString();
			}
		}

		/// <summary>
		/// Returns null when there is no template entry. Otherwise it fills the days and value
		/// placeholders, written as ${name}, from the expiry entry. A placeholder counts only when
		/// it is found after the template's first character, because both tests require IndexOf to
		/// be greater than zero.
		/// </summary>
		private static string BuildMessage(IDictionary<string, LicenseValidator.LicenseEntry> entries, LicenseValidator.LicenseKind kind)
		{
			LicenseValidator.LicenseEntry templateEntry = null;
			entries.TryGetValue(StringTable.TemplateKey, out templateEntry);
			string text = null;
			if (templateEntry != null)
			{
				text = templateEntry.ToString();
				LicenseValidator.LicenseEntry expiryEntry = null;
				entries.TryGetValue(StringTable.ExpiryKey, out expiryEntry);
				if (text.IndexOf("${" + StringTable.DaysPlaceholder + "}") > 0)
				{
					// Remaining days are truncated: an expiry 2.7 days ahead gives "2", a past
					// expiry keeps "0", and a missing or empty expiry keeps DefaultDays.
					string replacement = StringTable.DefaultDays;
					if (expiryEntry != null && !string.IsNullOrEmpty(expiryEntry.ToString()))
					{
						replacement = "0";
						DateTime dateTime = DateTime.Parse(expiryEntry.ToString(), CultureInfo.InvariantCulture);
						TimeSpan timeSpan = dateTime - DateTime.Now;
						if (timeSpan > new TimeSpan(0L))
						{
							replacement = timeSpan.Days.ToString();
						}
					}
					string pattern = "\\$\\{" + StringTable.DaysPlaceholder + "\\}";
					text = Regex.Replace(text, pattern, replacement);
				}
				if (text.IndexOf("${" + StringTable.ValuePlaceholder + "}") > 0)
				{
					string pattern2 = "\\$\\{" + StringTable.ValuePlaceholder + "\\}";
					// This reads the expiry entry directly, so a template using the value
					// placeholder needs an expiry entry. Without one, this line throws and
					// Evaluate records the generic error.
					string text2 = expiryEntry.ToString();
					if (string.IsNullOrEmpty(text2))
					{
						text2 = StringTable.EmptyFieldValue;
					}
					text = Regex.Replace(text, pattern2, text2);
				}
			}
			return text;
		}

		/// <summary>
		/// Passes only when the signature verifies and the product entry equals ProductIdentifier.
		/// If the trial flag key is present, its value must also parse to exactly 1, and the status
		/// entry must equal ExpectedFlagValue.
		/// </summary>
		private static bool CheckSignatureAndProduct(IDictionary<string, LicenseValidator.LicenseEntry> entries, out string message)
		{
			if (!LicenseValidator.VerifySignature(entries))
			{
				message = StringTable.SignatureInvalidMessage;
				return false;
			}
			LicenseValidator.LicenseEntry productEntry = null;
			entries.TryGetValue(StringTable.ProductKey, out productEntry);
			if (productEntry != null && productEntry.ToString() == StringTable.ProductIdentifier)
			{
				if (entries.ContainsKey(StringTable.TrialFlagKey))
				{
					string value = null;
					LicenseValidator.LicenseEntry flagEntry = null;
					entries.TryGetValue(StringTable.TrialFlagKey, out flagEntry);
					if (flagEntry != null)
					{
						value = flagEntry.ToString();
					}
					// A value that is not a number makes double.Parse throw, and the exception
					// reaches Evaluate's catch.
					if (string.IsNullOrEmpty(value) || double.Parse(value, CultureInfo.InvariantCulture) != 1.0)
					{
						message = StringTable.SignatureInvalidMessage;
						return false;
					}
					string b = null;
					entries.TryGetValue(StringTable.StatusKey, out flagEntry);
					if (flagEntry != null)
					{
						b = flagEntry.ToString();
					}
					if (b != StringTable.ExpectedFlagValue)
					{
						message = StringTable.LicenseNotValidMessage;
						return false;
					}
				}
				message = StringTable.ValidPrefix;
				return true;
			}
			message = StringTable.LicenseNotValidMessage;
			return false;
		}

		/// <summary>
		/// The signed text is HeaderText followed by the entries rendered as XML, so any change to
		/// HeaderText or to the rendering changes which signatures verify.
		/// </summary>
		private static StringBuilder BuildSignedText(IDictionary<string, LicenseValidator.LicenseEntry> entries)
		{
			StringBuilder stringBuilder = new StringBuilder(1024);
			stringBuilder.Append(StringTable.HeaderText);
			LicenseValidator.AppendXml(entries, stringBuilder);
			return stringBuilder;
		}

		/// <summary>
		/// Writes the keys in the order they had in the license string, each as
		/// &lt;name&gt;value&lt;/name&gt; inside the root element. The entry literally named "key"
		/// is left out.
		/// </summary>
		private static void AppendXml(IDictionary<string, LicenseValidator.LicenseEntry> entries, StringBuilder stringBuilder)
		{
			LicenseValidator.KeyComparer comparer = new LicenseValidator.KeyComparer();
			comparer.dictionary = entries;
			List<string> keys = new List<string>(comparer.dictionary.Keys);
			keys.Sort(new Comparison<string>(comparer.CompareByKey));
			stringBuilder.Append('<').Append(StringTable.RootElementName).Append('>');
			foreach (string text in keys)
			{
				if (!(text == "key"))
				{
					stringBuilder.Append('<').Append(text).Append('>');
					stringBuilder.Append(comparer.dictionary[text].ToString());
					stringBuilder.Append("</").Append(text).Append('>');
				}
			}
			stringBuilder.Append("</").Append(StringTable.RootElementName).Append('>');
		}

		/// <summary>
		/// Reads the signature entry as hexadecimal digits and folds them one at a time into a
		/// BigNumber using the constant sixteen. That value is combined through vmethod_37 with the
		/// exponent 65537 and PublicModulus. The outcome is compared with the SHA-1 digest of the
		/// UTF-8 signed text, folded byte by byte with 256. With no signature entry the result is
		/// false.
		/// </summary>
		private static bool VerifySignature(IDictionary<string, LicenseValidator.LicenseEntry> entries)
		{
			string value = LicenseValidator.BuildSignedText(entries).ToString();
			LicenseValidator.LicenseEntry signatureEntry = null;
			entries.TryGetValue(StringTable.SignatureKey, out signatureEntry);
			if (signatureEntry != null)
			{
				string value2 = signatureEntry.ToString();
				BigNumber signature = BigNumber.class955_2;
				BigNumber sixteen = new BigNumber("16");
				foreach (char c in value2)
				{
					signature = signature.vmethod_31(sixteen);
					signature = signature.vmethod_3(BigNumber.smethod_0(int.Parse(c.ToString(), NumberStyles.HexNumber)));
				}
				BigNumber modulus = new BigNumber(StringTable.PublicModulus);
				BigNumber exponent = new BigNumber("65537");
				BigNumber decrypted = signature.vmethod_37(exponent, modulus);
				SHA1Managed sha1Managed = new SHA1Managed();
				sha1Managed.Initialize();
				byte[] bytes = Encoding.UTF8.GetBytes(value);
				byte[] hash = sha1Managed.ComputeHash(bytes);
				BigNumber base256 = new BigNumber("256");
				BigNumber digest = BigNumber.class955_2;
				foreach (byte b in hash)
				{
					digest = digest.vmethod_31(base256);
					digest = digest.vmethod_3(BigNumber.smethod_0((int)b));
				}
				return digest.Equals(decrypted);
			}
			return false;
		}

		/// <summary>
		/// With no expiry entry the license never expires, and the message is ValidPrefix.
		/// Otherwise an expiry at or before now counts as expired. A future expiry reports whole
		/// days left and uses the singular unit only for exactly 1: 1.9 days gives 1 with the
		/// singular, 0.5 gives 0 with the plural.
		/// </summary>
		private static bool IsExpired(IDictionary<string, LicenseValidator.LicenseEntry> entries, out string message)
		{
			string text = StringTable.DaysUnitPlural;
			string text2 = null;
			LicenseValidator.LicenseEntry expiryEntry = null;
			entries.TryGetValue(StringTable.ExpiryKey, out expiryEntry);
			if (expiryEntry != null)
			{
				text2 = expiryEntry.ToString();
			}
			if (text2 != null)
			{
				DateTime dateTime = DateTime.Parse(text2, CultureInfo.InvariantCulture);
				TimeSpan timeSpan = dateTime - DateTime.Now;
				if (timeSpan <= new TimeSpan(0L))
				{
					message = StringTable.ExpiredMessage;
					return true;
				}
				int days = timeSpan.Days;
				if (days == 1)
				{
					text = StringTable.DaysUnitSingular;
				}
				message = string.Format(StringTable.DaysRemainingFormat, days, text);
				return false;
			}
			message = StringTable.ValidPrefix;
			return false;
		}

		/// <summary>
		/// Requires a version entry with at least two dot-separated parts. Versions of 4.0 or above
		/// pass. Lower versions pass only if the date entry is on or after CutoffDate, and they
		/// fail with MissingVersionMessage when there is no date.
		/// </summary>
		private static bool CheckVersion(IDictionary<string, LicenseValidator.LicenseEntry> entries, out string message)
		{
			string text = null;
			string text2 = null;
			LicenseValidator.LicenseEntry entry = null;
			entries.TryGetValue(StringTable.VersionKey, out entry);
			if (entry != null)
			{
				text = entry.ToString();
			}
			entries.TryGetValue(StringTable.DateKey, out entry);
			if (entry != null)
			{
				text2 = entry.ToString();
			}
			if (string.IsNullOrEmpty(text))
			{
				message = StringTable.GenericErrorMessage;
				return false;
			}
			// ExpectedProduct is null, so this product comparison is skipped.
			if (!string.IsNullOrEmpty(StringTable.ExpectedProduct) && StringTable.ExpectedProduct != text)
			{
				message = StringTable.MissingVersionMessage;
				return false;
			}
			string[] array = text.Split(new char[]
			{
				'.'
			});
			if (array.Length < 2)
			{
				message = StringTable.GenericErrorMessage;
				return false;
			}
			bool result;
			try
			{
				int num = int.Parse(array[0]);
				int num2 = int.Parse(array[1]);
				// Major and minor are parsed as integers and joined back before the comparison. So
				// "3.10" becomes 3.1, "3.05" becomes 3.5, and any further parts are ignored.
				// Non-numeric parts throw and are caught below.
				if ((double)double.Parse(num + "." + num2, CultureInfo.InvariantCulture) < 4.0)
				{
					if (string.IsNullOrEmpty(text2))
					{
						message = StringTable.MissingVersionMessage;
						result = false;
					}
					else
					{
						DateTime dateTime = DateTime.Parse(text2, CultureInfo.InvariantCulture);
						DateTime dateTime2 = DateTime.Parse(StringTable.CutoffDate, CultureInfo.InvariantCulture);
						if (dateTime >= dateTime2)
						{
							message = StringTable.ValidPrefix;
							result = true;
						}
						else
						{
							message = StringTable.OutdatedMessage;
							result = false;
						}
					}
				}
				else
				{
					message = StringTable.ValidPrefix;
					result = true;
				}
			}
			catch (Exception)
			{
				message = StringTable.GenericErrorMessage;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// A boolean flag entry that parses as true means Trial. Otherwise the kind entry decides:
		/// any of four listed values gives Perpetual, TrialKindValue gives Trial, and anything else
		/// gives Invalid with SignatureInvalidMessage. The message stays empty for both accepted
		/// kinds.
		/// </summary>
		private static LicenseValidator.LicenseKind DetermineKind(IDictionary<string, LicenseValidator.LicenseEntry> entries, out string message)
		{
			message = string.Empty;
			LicenseValidator.LicenseKind enum2 = LicenseValidator.LicenseKind.Perpetual;
			LicenseValidator.LicenseEntry entry = null;
			entries.TryGetValue(StringTable.BooleanFlagKey, out entry);
			if (entry != null)
			{
				bool flag;
				if (bool.TryParse(entry.ToString(), out flag))
				{
					if (flag)
					{
						enum2 = LicenseValidator.LicenseKind.Trial;
						return LicenseValidator.LicenseKind.Trial;
					}
				}
			}
			string text = null;
			entries.TryGetValue(StringTable.KindKey, out entry);
			if (entry != null)
			{
				text = entry.ToString();
			}
			if (!(text == StringTable.KindValue37) && !(text == StringTable.KindValue38) && !(text == StringTable.KindValue40) && !(text == StringTable.KindValue41))
			{
				if (text == StringTable.TrialKindValue)
				{
					enum2 = LicenseValidator.LicenseKind.Trial;
				}
				else
				{
					message = StringTable.SignatureInvalidMessage;
					enum2 = LicenseValidator.LicenseKind.Invalid;
				}
			}
			else
			{
				enum2 = LicenseValidator.LicenseKind.Perpetual;
			}
			return enum2;
		}

		/// <summary>
		/// Splits on each pipe not preceded by a backslash and reads the parts as alternating key
		/// and value, undoing the escapes that ParseLicenseXml writes. Each entry's order is the
		/// index of its value part, so "a|1|b|2" puts a at 1 and b at 3. An odd number of parts
		/// makes the last value index run past the array; that exception is caught and null is
		/// returned, as for null input. A repeated key keeps its last value and that value's order.
		/// </summary>
		internal static IDictionary<string, LicenseValidator.LicenseEntry> ParseLicenseData(string data)
		{
			if (data != null)
			{
				try
				{
					string[] array = Regex.Split(data, "(?<!\\\\)\\|");
					IDictionary<string, LicenseValidator.LicenseEntry> dictionary = new Dictionary<string, LicenseValidator.LicenseEntry>();
					for (int i = 0; i < array.Length; i++)
					{
						string key = array[i];
						i++;
						string value = array[i].Replace("\\|", "|").Replace("\\\\", "\\");
						dictionary[key] = new LicenseValidator.LicenseEntry(value, i);
					}
					return dictionary;
				}
				catch (Exception)
				{
					return null;
				}
			}
			return null;
		}
	}


	/// <summary>
	/// A License that carries the key string and a validated flag, which this class only stores.
	/// After Dispose clears the key, LicenseKey and ToString return null.
	/// </summary>
	internal sealed class RuntimeLicense : License
	{
		private string licenseKey;

		private bool validated;

		internal RuntimeLicense(string licenseKey)
		{
			this.licenseKey = licenseKey;
		}

		public override void Dispose()
		{
			this.licenseKey = null;
		}

		public override string LicenseKey
		{
			get
			{
				return this.licenseKey;
			}
		}

		internal bool GetValidated()
		{
			return this.validated;
		}

		internal void SetValidated(bool value)
		{
			this.validated = value;
		}

		public override string ToString()
		{
			return this.licenseKey;
		}
	}


	internal static class LicenseFileReader
	{
		/// <summary>
		/// When the license context offers an ITypeResolutionService, it supplies the assembly's
		/// path; otherwise the module's file path is used. The file is looked for in that directory
		/// under LicenseFileName, then under LicenseFileNameFallback. Null is returned if neither
		/// exists or parsing fails.
		/// </summary>
		internal static string ReadLicenseFile(LicenseContext context, Type type)
		{
			string text = null;
			if (context != null)
			{
				ITypeResolutionService typeResolutionService = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
				if (typeResolutionService != null)
				{
					text = typeResolutionService.GetPathOfAssembly(type.Assembly.GetName());
				}
			}
			if (text == null)
			{
				text = type.Module.FullyQualifiedName;
			}
			string directoryName = Path.GetDirectoryName(text);
			string text2 = directoryName + Path.DirectorySeparatorChar + StringTable.LicenseFileName;
			if (!File.Exists(text2))
			{
				text2 = directoryName + Path.DirectorySeparatorChar + StringTable.LicenseFileNameFallback;
			}
			if (!File.Exists(text2))
			{
				return null;
			}
			string result;
			try
			{
				result = LicenseFileReader.ParseLicenseXml(text2);
			}
			catch
			{
				result = null;
			}
			return result;
		}

		internal static string ParseLicenseXml(string path)
		{
			try
			{
				StringBuilder stringBuilder = new StringBuilder(1024);
				XmlDocument xmlDocument = new XmlDocument();
				// A null XmlResolver keeps Load from fetching external DTDs or entities.
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(path);
				XmlNodeList childNodes = xmlDocument.DocumentElement.ChildNodes;
				foreach (XmlNode xmlNode in childNodes)
				{
					// Keeps only element children of the root that have no child elements. Their
					// text is escaped so that backslashes and pipes inside values survive the
					// split in ParseLicenseData.
					if (xmlNode.NodeType == XmlNodeType.Element && xmlNode.SelectNodes("./*").Count == 0)
					{
						stringBuilder.Append(xmlNode.LocalName).Append('|');
						string text = xmlNode.InnerText.Replace("\\", "\\\\").Replace("|", "\\|");
						stringBuilder.Append(text).Append('|');
					}
				}
				// Drops the final pipe. When no element qualifies the length is 0, so ToString
				// throws and null is returned.
				return stringBuilder.ToString(0, stringBuilder.Length - 1);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
