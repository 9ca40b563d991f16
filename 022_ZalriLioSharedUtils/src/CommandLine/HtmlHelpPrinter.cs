namespace ZalriLio.Shared.Utils.CommandLine
{
	#region Using Directives

	using System.IO;
	using System.Web.UI;

	#endregion

	/// <summary>
	/// Writes help as an HTML 4.01 page, tagging most elements with the ZalriLioCmdLine CSS class.
	/// </summary>
	internal class HtmlHelpPrinter :
		AbstractHelpPrinter
	{
		#region Constants

		private const string CLASS_RG = "ZalriLioCmdLine";

		#endregion

		#region Instance Variables

		private string m_Copyright;
		private HtmlTextWriter m_HtmlWriter;
	#endregion

		#region Methods

		/// <summary>
		/// PrintHelp calls the base implementation directly instead, so this override is skipped
		/// there.
		/// </summary>
		public override void PrintProductTitleLine(CommandLineMetaDefinition spec, TextWriter writer)
		{
			// Nothing to do, since HTML title should be expressed using the HTML title element.
		}

		public override void PrintHelp(CommandLineMetaDefinition spec, TextWriter writer)
		{
			// Must be set before any base hook runs, since every helper below writes through
			// m_HtmlWriter.
			m_HtmlWriter = new HtmlTextWriter(writer);
			base.PrintProductTitleLine(spec, m_HtmlWriter);
			base.PrintHelp(spec, m_HtmlWriter);
		}

		private string Copyright
		{
			get
			{
				// Built on first use from Spec and then reused. Only these three characters are
				// replaced; the rest of the text is written as is.
				if (m_Copyright == null)
				{
					m_Copyright = this.Spec.Copyright;
					m_Copyright = m_Copyright.Replace("¸", "&copy;");
					m_Copyright = m_Copyright.Replace("©", "&copy;");
					m_Copyright = m_Copyright.Replace("®", "&reg;");
				}
				return m_Copyright;
			}
		}

		protected override void PrintHeader()
		{
			// Opens HTML, HEAD and BODY; PrintFooter writes the matching BODY and HTML end tags.
			m_HtmlWriter.Write (
				"<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\" \"http://www.w3.org/TR/html4/strict.dtd\">");
			m_HtmlWriter.WriteFullBeginTag ("HTML");
			m_HtmlWriter.WriteFullBeginTag ("HEAD");
			m_HtmlWriter.WriteFullBeginTag ("TITLE");
			m_HtmlWriter.Write (Spec.Product + " Help");
			m_HtmlWriter.WriteEndTag ("TITLE");
			m_HtmlWriter.WriteEndTag ("HEAD");
			m_HtmlWriter.WriteFullBeginTag ("BODY");
		}

		/// <summary>
		/// Writes a CLASS attribute into a start tag that is still open, so it must come between
		/// WriteBeginTag and the closing '&gt;'.
		/// </summary>
		private void WriteClass(string className)
		{
			m_HtmlWriter.WriteAttribute ("CLASS", className);
		}
		

		private void WriteClass()
		{
			WriteClass (CLASS_RG);
		}

		private void BeginPara()
		{
			// WriteBeginTag leaves the tag unclosed so the CLASS attribute can follow; the '>'
			// below closes it.
			m_HtmlWriter.WriteBeginTag ("P");
			WriteClass ();
			m_HtmlWriter.Write ('>');
		}

		private void EndPara()
		{
			m_HtmlWriter.WriteEndTag ("P");
			m_HtmlWriter.WriteLine ();
		}

		private void BeginHeading(int level)
		{
			m_HtmlWriter.WriteBeginTag ("H" + level);
			WriteClass ();
			m_HtmlWriter.Write ('>');
		}

		private void EndHeading(int level)
		{
			m_HtmlWriter.WriteEndTag ("H" + level);
			m_HtmlWriter.WriteLine ();
		}

		private void BeginTable()
		{
			m_HtmlWriter.WriteBeginTag ("TABLE");
			WriteClass ();
			m_HtmlWriter.Write ('>');
		}

		private void EndTable()
		{
			m_HtmlWriter.WriteEndTag ("TABLE");
			m_HtmlWriter.WriteLine ();
		}

		private void BeginTH(string className)
		{
			m_HtmlWriter.WriteBeginTag ("TH");
			WriteClass (className);
			m_HtmlWriter.Write ('>');
		}

		private void EndTH()
		{
			m_HtmlWriter.WriteEndTag ("TH");
			m_HtmlWriter.WriteLine ();
		}

		private void BeginTR()
		{
			m_HtmlWriter.WriteBeginTag ("TR");
			WriteClass ();
			m_HtmlWriter.Write ('>');
		}

		private void EndTR()
		{
			m_HtmlWriter.WriteEndTag ("TR");
			m_HtmlWriter.WriteLine ();
		}

		private void BeginTD(string className)
		{
			m_HtmlWriter.WriteBeginTag ("TD");
			WriteClass (className);
			m_HtmlWriter.Write ('>');
		}

		private void EndTD()
		{
			m_HtmlWriter.WriteEndTag ("TD");
		}

		private void BeginStrong()
		{
			m_HtmlWriter.WriteBeginTag ("STRONG");
			WriteClass ();
			m_HtmlWriter.Write ('>');
		}

		private void EndStrong()
		{
			m_HtmlWriter.WriteEndTag ("STRONG");
		}

		private void BeginEm()
		{
			m_HtmlWriter.WriteBeginTag ("EM");
			WriteClass ();
			m_HtmlWriter.Write ('>');
		}

		private void EndEm()
		{
			m_HtmlWriter.WriteEndTag ("EM");
		}

		private void BeginCode()
		{
			m_HtmlWriter.WriteBeginTag ("CODE");
			WriteClass ();
			m_HtmlWriter.Write ('>');
		}

		private void EndCode()
		{
			m_HtmlWriter.WriteEndTag ("CODE");
		}

		private void HR()
		{
			m_HtmlWriter.WriteBeginTag ("HR");
			WriteClass ();
			m_HtmlWriter.Write ('>');
			m_HtmlWriter.WriteLine ();
		}

		private void BR()
		{
			// Written as a complete tag with no CLASS attribute, unlike the other helpers.
			m_HtmlWriter.WriteFullBeginTag ("BR");
			m_HtmlWriter.WriteLine ();
		}
	
		private string Escape(string value)
		{
			// The ampersand is replaced first so the entities added by the later replacements are
			// not escaped again. For example, "a<b & c" becomes "a&lt;b &amp; c".
			return value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
		}
		
		protected override void PrintProduct()
		{
			BeginHeading(1);
			m_HtmlWriter.Write(Spec.Product);
			EndHeading(1);
		}

		protected override void PrintCopyright()
		{
			BeginPara();
			m_HtmlWriter.WriteBeginTag("EM");
			WriteClass();
			m_HtmlWriter.Write('>');
			m_HtmlWriter.Write(Copyright);
			// Only a non-empty additional line is written, after a line break inside the same EM
			// block.
			if (Spec.AdditionalCopyright != string.Empty)
			{
				BR();
				m_HtmlWriter.Write(Spec.AdditionalCopyright);
			}
			m_HtmlWriter.WriteEndTag("EM");
			EndPara();
			
			HR();
		}

		protected override void PrintCommand()
		{
			BeginHeading(3);
			m_HtmlWriter.Write("Command: " + Spec.Command);
			EndHeading(3);
			
			HR();
		}

		protected override void PrintDescription()
		{
			BeginPara();
			m_HtmlWriter.Write(Escape(Spec.Description));
			EndPara();
			
			HR();
		}

		protected override void PrintExitCodesHeading()
		{
			BeginHeading(3);
			m_HtmlWriter.Write("Exit Codes");
			EndHeading(3);
			
			HR();

			// The table stays open: PrintExitCode rows go inside it until PrintExitCodesFooter
			// closes it.
			BeginTable();
		}

		protected override void PrintExitCode(ExitCodeMetaDefinition code)
		{
			BeginTR();
			BeginTD("ZalriLioExitCode");
			m_HtmlWriter.Write(code.Code.ToString());
			EndTD();
			BeginTD("ZalriLioDescription");
			m_HtmlWriter.Write(code.Text);
			EndTD();
			EndTR();
		}

		protected override void PrintExitCodesFooter()
		{
			EndTable();
			HR();
		}

		protected override void PrintOptionsHeading()
		{
			BeginHeading(3);
			m_HtmlWriter.Write("Options");
			EndHeading(3);
		}

		protected override void PrintArgumentBasicInformation(ArgumentMetaDefinition arg)
		{
			HR();
			BeginPara();
			
			BeginStrong();
			m_HtmlWriter.Write("/");
			m_HtmlWriter.Write(arg.Name);
			// Compound arguments list one placeholder per part, with the delimiter only between
			// parts. For parts src and dst with ",", the output reads
			// /copy:&lt;src&gt;,&lt;dst&gt;.
			if (arg.Values != ValueMultiplicity.None)
			{
				m_HtmlWriter.Write(":");
				if (arg.Type == ArgType.Compound)
				{
					CompoundTypeMetaDefinition ct = arg.CompoundDefinition;
					for(int i=0, c=ct.Count; i<c; i++)
					{
						m_HtmlWriter.Write("&lt;");
						m_HtmlWriter.Write(ct[i].DisplayName);
						m_HtmlWriter.Write("&gt;");
						if (i < c-1)
						{
							m_HtmlWriter.Write(arg.Delimiter);
						}
					}
				}
				else
				{
					string valueName = arg.ValueName;
					// With no value name set, the argument name is used as the placeholder.
					if (valueName == null)
					{
						valueName = arg.Name;
					}
					
					m_HtmlWriter.Write("&lt;");
					m_HtmlWriter.Write(valueName);
					// For value name file and delimiter ";", the output is
					// &lt;file1&gt;;&lt;file2&gt;;...;&lt;fileN&gt;.
					if (arg.Values == ValueMultiplicity.Multi)
					{
						// The closing &gt; written after this block ends the last, N-numbered,
						// placeholder.
						m_HtmlWriter.Write("1&gt;");
						m_HtmlWriter.Write(arg.Delimiter);
						m_HtmlWriter.Write("&lt;");
						m_HtmlWriter.Write(valueName);
						m_HtmlWriter.Write("2&gt;");
						m_HtmlWriter.Write(arg.Delimiter);
						m_HtmlWriter.Write("...");
						m_HtmlWriter.Write(arg.Delimiter);
						m_HtmlWriter.Write("&lt;");
						m_HtmlWriter.Write(valueName);
						m_HtmlWriter.Write("N");
					}
					m_HtmlWriter.Write("&gt;");
				}
			}
			EndStrong();
			
			BR();
			if (arg.Alias != null)
			{
				m_HtmlWriter.Write(" ");
				BeginEm();
				m_HtmlWriter.Write("Alias: ");
				EndEm();
				BeginCode();
				m_HtmlWriter.Write("/" + arg.Alias);
				EndCode();
				BR();
			}
			if (arg.IsRequired)
			{
				BeginEm();
				m_HtmlWriter.Write("Required");
				EndEm();
				BR();
			}
			// Has no trailing BR, because EndPara ends the block right after it.
			if (arg.HasDefault)
			{
				BeginEm();
				m_HtmlWriter.Write("Default: ");
				EndEm();
				BeginCode();
				m_HtmlWriter.Write(arg.Default);
				EndCode();
			}
			EndPara();
		}

		protected override void PrintArgumentDescription(ArgumentMetaDefinition arg)
		{
			BeginPara();
			this.Writer.Write(Escape(arg.GetChildElementText("shortDescription")));
			EndPara();
		    // Additional text is shown only in verbose mode, and only when the element has
		    // non-empty text.
		    if (CommandLine.IsVerboseMode)
		    {
		        string text = arg.GetChildElementText("additionalText");
                if(!string.IsNullOrEmpty(text))
                {
                    BeginPara();
                    Writer.Write(Escape(text));
                    EndPara();
                }
		    }
		}
		
		protected override void PrintDeprecatedHeader()
		{
			HR();
			BeginHeading(3);
			m_HtmlWriter.Write("Deprecated Options");
			EndHeading(3);
		}

		protected override void PrintEnumerationValuesHeader(SubTypeMetaDefinition subType)
		{
			// Opens the table that PrintEnumerationFooter closes; value rows are written into it
			// in between.
			BeginTable();
			BeginTH ("ZalriLioEnumValues");
			m_HtmlWriter.Write("Value");
			EndTH();
			BeginTH ("ZalriLioEnumValues");
			m_HtmlWriter.Write("Alias");
			EndTH();
			BeginTH ("ZalriLioEnumValues");
			m_HtmlWriter.Write("Description");
			EndTH();
		}


		protected override void PrintEnumValueDefinition(EnumValMetaDefinition valDef)
		{
			// Table Row:  Value / Alias / Description
			BeginTR();
			BeginTD("ZalriLioEnumValue");
			
			m_HtmlWriter.Write(valDef.UserValue);
			EndTD();
			BeginTD("ZalriLioEnumAlias");
			// A missing or empty alias is shown as "-" so the row keeps three cells.
			m_HtmlWriter.Write( string.IsNullOrEmpty (valDef.UserAlias) ? "-"  : valDef.UserAlias );

			EndTD();
			BeginTD("ZalriLioDescription");
			m_HtmlWriter.Write(Escape(valDef.Text));

			EndTD();
			EndTR();
		}

		protected override void PrintDeprecatedEnumValHeader()
		{
			// Writes only a row, so it relies on the enumeration table being open.
			BeginTR();
			BeginTH ("ZalriLioEnumValues");
			m_HtmlWriter.Write ("Deprecated values");
			EndTH ();
			EndTR();
		}

		protected override void PrintEnumerationFooter()
		{
			EndTable();
		}
		
		/// <summary>
		/// Closes the BODY and HTML elements that PrintHeader opened.
		/// </summary>
		protected override void PrintFooter()
		{
			HR();
			m_HtmlWriter.WriteBeginTag("DIV");
			m_HtmlWriter.WriteAttribute("ALIGN", "CENTER");
			m_HtmlWriter.Write('>');
			BeginEm();
			m_HtmlWriter.Write(Copyright);
			EndEm();
			m_HtmlWriter.WriteEndTag("DIV");
			m_HtmlWriter.WriteEndTag("BODY");
			m_HtmlWriter.WriteEndTag("HTML");
		}
		/// <summary>
		/// Disposes the HTML wrapper only when PrintHelp has created one, then lets the base
		/// release its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && m_HtmlWriter != null)
			{
				m_HtmlWriter.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
