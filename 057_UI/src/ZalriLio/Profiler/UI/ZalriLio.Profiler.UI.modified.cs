using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using ZalriLio.Profiler.Engine.Memory;

namespace ZalriLio.Profiler.UI
{
	/// <summary>
	/// Class that displays source code, with colouring (with a similar look to Visual Studio.net)
	/// Designed to be a source code viewer from within .net assemblies
	/// </summary>
	internal sealed partial class SourceCodeViewer : UserControl, IEditorControl, IPanelControl
	{
		private ToolTip toolTip1;
		private EllipsisLabel lblSourceFile;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private CodeTextBox richTextBox1;
		private EllipsisLabel label1;
		private System.Windows.Forms.PictureBox picInfo;
		private System.ComponentModel.IContainer components;

		private int _topCharIndex;
		private RtfWriter _rtf;
		private string _validChars;
		private bool _bCaseSensitive;
		private string _openSourceFile = "";
		private string _sourceFile = "";

		private System.Collections.Hashtable _validKeywords = new System.Collections.Hashtable();
		private System.Collections.Hashtable _multiLineCommentPairs = new System.Collections.Hashtable();
		private System.Collections.Hashtable _singleStringPairs = new System.Collections.Hashtable();
		private System.Collections.Hashtable _tagPairs = new System.Collections.Hashtable();

		public Guid ModuleId;
		ZalriLio.Profiler.UI.ObjectInfoUI _currentObjectInfo;
		private bool _boolVisible = false;
		private bool _boolDataSet = true;


		#region Language Specific Handling
		#region HTML Language
		private void HTMLInitHashtables()
		{
			// Every Init method replaces all four tables, so no rule from a previous language
			// stays behind when OutputText switches languages mid-document.
			_validKeywords = new System.Collections.Hashtable();
			_multiLineCommentPairs = new System.Collections.Hashtable();
			_singleStringPairs = new System.Collections.Hashtable();
			_tagPairs = new System.Collections.Hashtable();

			// Comments
			_multiLineCommentPairs.Add("<!--",new CommentRule("<!--","-->",false));

			// Tags
			_tagPairs.Add('<',new TagRule('<','>'));

			// HTML strings use '\0' as the escape character, so a backslash has no special meaning
			// inside attribute values.
			_singleStringPairs.Add('"',new StringRule('"','\0'));
			_singleStringPairs.Add('\'',new StringRule('\'','\0'));

			_validChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_";
		}
		#endregion

		#region Text
		private void TextInitHashtables()
		{
			_validKeywords = new System.Collections.Hashtable();
			_multiLineCommentPairs = new System.Collections.Hashtable();
			_singleStringPairs = new System.Collections.Hashtable();
			_tagPairs = new System.Collections.Hashtable();

			_validChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_";
		}
		#endregion

		#region CSharp Language
		private void CSharpInitHashtables()
		{
			_validKeywords = new System.Collections.Hashtable();
			_multiLineCommentPairs = new System.Collections.Hashtable();
			_singleStringPairs = new System.Collections.Hashtable();
			_tagPairs = new System.Collections.Hashtable();

			// Comments
			_multiLineCommentPairs.Add("//",new CommentRule("//","\n",false));
			_multiLineCommentPairs.Add("/*",new CommentRule("/*","*/",false));

			_singleStringPairs.Add('"',new StringRule('"','\\','@'));
			_singleStringPairs.Add('\'',new StringRule('\'','\\'));

			// Keywords
			_validKeywords.Add("abstract",true);
			_validKeywords.Add("as",true);
			_validKeywords.Add("base",true);
			_validKeywords.Add("bool",true);
			_validKeywords.Add("break",true);
			_validKeywords.Add("byte",true);
			_validKeywords.Add("case",true);
			_validKeywords.Add("catch",true);
			_validKeywords.Add("char",true);
			_validKeywords.Add("checked",true);
			_validKeywords.Add("class",true);
			_validKeywords.Add("const",true);
			_validKeywords.Add("continue",true);
			_validKeywords.Add("decimal",true);
			_validKeywords.Add("default",true);
			_validKeywords.Add("delegate",true);
			_validKeywords.Add("do",true);
			_validKeywords.Add("double",true);
			_validKeywords.Add("else",true);
			_validKeywords.Add("enum",true);
			_validKeywords.Add("event",true);
			_validKeywords.Add("explicit",true);
			_validKeywords.Add("extern",true);
			_validKeywords.Add("false",true);
			_validKeywords.Add("finally",true);
			_validKeywords.Add("fixed",true);
			_validKeywords.Add("float",true);
			_validKeywords.Add("for",true);
			_validKeywords.Add("foreach",true);
			_validKeywords.Add("get",true);
			_validKeywords.Add("goto",true);
			_validKeywords.Add("if",true);
			_validKeywords.Add("implicit",true);
			_validKeywords.Add("in",true);
			_validKeywords.Add("int",true);
			_validKeywords.Add("interface",true);
			_validKeywords.Add("internal",true);
			_validKeywords.Add("is",true);
			_validKeywords.Add("lock",true);
			_validKeywords.Add("long",true);
			_validKeywords.Add("namespace",true);
			_validKeywords.Add("new",true);
			_validKeywords.Add("null",true);
			_validKeywords.Add("object",true);
			_validKeywords.Add("operator",true);
			_validKeywords.Add("out",true);
			_validKeywords.Add("override",true);
			_validKeywords.Add("params",true);
			_validKeywords.Add("private",true);
			_validKeywords.Add("protected",true);
			_validKeywords.Add("public",true);
			_validKeywords.Add("readonly",true);
			_validKeywords.Add("ref",true);
			_validKeywords.Add("return",true);
			_validKeywords.Add("sbyte",true);
			_validKeywords.Add("sealed",true);
			_validKeywords.Add("set",true);
			_validKeywords.Add("short",true);
			_validKeywords.Add("sizeof",true);
			_validKeywords.Add("stackalloc",true);
			_validKeywords.Add("static",true);
			_validKeywords.Add("string",true);
			_validKeywords.Add("struct",true);
			_validKeywords.Add("switch",true);
			_validKeywords.Add("this",true);
			_validKeywords.Add("throw",true);
			_validKeywords.Add("true",true);
			_validKeywords.Add("try",true);
			_validKeywords.Add("typeof",true);
			_validKeywords.Add("unsafe",true);
			_validKeywords.Add("ushort",true);
			_validKeywords.Add("using",true);
			_validKeywords.Add("uint",true);
			_validKeywords.Add("ulong",true);
			_validKeywords.Add("unchecked",true);
			_validKeywords.Add("virtual",true);
			_validKeywords.Add("void",true);
			_validKeywords.Add("while",true);
			_validKeywords.Add("yield",true);
			_validKeywords.Add("partial",true);
			// Preprocessors
			_validKeywords.Add("#if",true);
			_validKeywords.Add("#elif",true);
			_validKeywords.Add("#else",true);
			_validKeywords.Add("#endif",true);
			_validKeywords.Add("#define",true);
			_validKeywords.Add("#undef",true);
			_validKeywords.Add("#warning",true);
			_validKeywords.Add("#error",true);
			_validKeywords.Add("#line",true);
			_validKeywords.Add("#region",true);
			_validKeywords.Add("#endregion",true);
			_validKeywords.Add("#pragma",true);

			// '#' is a word character in C# so preprocessor directives such as #region are read as
			// one word and match the keyword table.
			_validChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_#";

			_bCaseSensitive = true;
		}

		#endregion

		#region VB Language
		// Visual Basic.Net is case insensitive, so keywords and comment markers
		// are compared in lower case.
		private void VBInitHashtables()
		{
			_validKeywords = new System.Collections.Hashtable();
			_multiLineCommentPairs = new System.Collections.Hashtable();
			_singleStringPairs = new System.Collections.Hashtable();
			_tagPairs = new System.Collections.Hashtable();

			// Comments
			_multiLineCommentPairs.Add("'",new CommentRule("'","\n",false));
			// WholeMatch is true because "rem" is a word and must be matched as a whole word,
			// unlike the punctuation markers found inside other text.
			_multiLineCommentPairs.Add("rem",new CommentRule("rem","\n",true));

			_singleStringPairs.Add('"',new StringRule('"','\0'));

			// Keywords
			_validKeywords.Add("addhandler",true);
			_validKeywords.Add("addressof",true);
			_validKeywords.Add("andalso",true);
			// This key ends with a space while words never contain one, so it never matches.
			_validKeywords.Add("alias ",true);
			_validKeywords.Add("and",true);
			_validKeywords.Add("ansi",true);
			_validKeywords.Add("as",true);
			_validKeywords.Add("assembly",true);
			_validKeywords.Add("auto",true);
			_validKeywords.Add("boolean",true);
			_validKeywords.Add("byref",true);
			_validKeywords.Add("byte",true);
			_validKeywords.Add("byval",true);
			_validKeywords.Add("call",true);
			_validKeywords.Add("case",true);
			_validKeywords.Add("catch",true);
			_validKeywords.Add("cbool",true);
			_validKeywords.Add("cbyte",true);
			_validKeywords.Add("cchar",true);
			_validKeywords.Add("cdate",true);
			_validKeywords.Add("cdec",true);
			_validKeywords.Add("cdbl",true);
			_validKeywords.Add("char",true);
			_validKeywords.Add("cint",true);
			_validKeywords.Add("class",true);
			_validKeywords.Add("clng",true);
			_validKeywords.Add("cobj",true);
			_validKeywords.Add("const",true);
			_validKeywords.Add("cshort",true);
			_validKeywords.Add("csng",true);
			_validKeywords.Add("cstr",true);
			_validKeywords.Add("ctype",true);
			_validKeywords.Add("date",true);
			_validKeywords.Add("decimal",true);
			_validKeywords.Add("declare",true);
			_validKeywords.Add("default",true);
			_validKeywords.Add("delegate",true);
			_validKeywords.Add("dim",true);
			_validKeywords.Add("directcast",true);
			_validKeywords.Add("do",true);
			_validKeywords.Add("double",true);
			_validKeywords.Add("each",true);
			_validKeywords.Add("else",true);
			_validKeywords.Add("elseif",true);
			_validKeywords.Add("end",true);
			_validKeywords.Add("enum",true);
			_validKeywords.Add("erase",true);
			_validKeywords.Add("error",true);
			_validKeywords.Add("event",true);
			_validKeywords.Add("exit",true);
			_validKeywords.Add("false",true);
			_validKeywords.Add("finally",true);
			_validKeywords.Add("for",true);
			_validKeywords.Add("friend",true);
			_validKeywords.Add("function",true);
			_validKeywords.Add("get",true);
			_validKeywords.Add("gettype",true);
			_validKeywords.Add("goto",true);
			_validKeywords.Add("handles",true);
			_validKeywords.Add("if",true);
			_validKeywords.Add("implements",true);
			_validKeywords.Add("imports",true);
			_validKeywords.Add("in",true);
			_validKeywords.Add("inherits",true);
			_validKeywords.Add("integer",true);
			_validKeywords.Add("interface",true);
			_validKeywords.Add("is",true);
			_validKeywords.Add("let",true);
			_validKeywords.Add("lib",true);
			_validKeywords.Add("like",true);
			_validKeywords.Add("long",true);
			_validKeywords.Add("loop",true);
			_validKeywords.Add("me",true);
			_validKeywords.Add("mod",true);
			_validKeywords.Add("module",true);
			_validKeywords.Add("mustinherit",true);
			_validKeywords.Add("mustoverride",true);
			_validKeywords.Add("mybase",true);
			_validKeywords.Add("myclass",true);
			_validKeywords.Add("namespace",true);
			_validKeywords.Add("new",true);
			_validKeywords.Add("next",true);
			_validKeywords.Add("not",true);
			_validKeywords.Add("nothing",true);
			_validKeywords.Add("notinheritable",true);
			_validKeywords.Add("notoverridable",true);
			_validKeywords.Add("object",true);
			_validKeywords.Add("on",true);
			_validKeywords.Add("option",true);
			_validKeywords.Add("optional",true);
			_validKeywords.Add("or",true);
			_validKeywords.Add("orelse",true);
			_validKeywords.Add("overloads",true);
			_validKeywords.Add("overridable",true);
			_validKeywords.Add("overrides",true);
			_validKeywords.Add("paramarray",true);
			_validKeywords.Add("preserve",true);
			_validKeywords.Add("private",true);
			_validKeywords.Add("property",true);
			_validKeywords.Add("protected",true);
			_validKeywords.Add("public",true);
			_validKeywords.Add("raiseevent",true);
			_validKeywords.Add("readonly",true);
			_validKeywords.Add("redim",true);
			_validKeywords.Add("removehandler",true);
			_validKeywords.Add("resume",true);
			_validKeywords.Add("return",true);
			_validKeywords.Add("select",true);
			_validKeywords.Add("set",true);
			_validKeywords.Add("shadows",true);
			_validKeywords.Add("shared",true);
			_validKeywords.Add("short",true);
			_validKeywords.Add("single",true);
			_validKeywords.Add("static",true);
			_validKeywords.Add("step",true);
			_validKeywords.Add("stop",true);
			_validKeywords.Add("string",true);
			_validKeywords.Add("structure",true);
			_validKeywords.Add("sub",true);
			_validKeywords.Add("synclock",true);
			_validKeywords.Add("then",true);
			_validKeywords.Add("throw",true);
			_validKeywords.Add("to",true);
			_validKeywords.Add("true",true);
			_validKeywords.Add("try",true);
			_validKeywords.Add("typeof",true);
			_validKeywords.Add("unicode",true);
			_validKeywords.Add("until",true);
			_validKeywords.Add("variant",true);
			_validKeywords.Add("when",true);
			_validKeywords.Add("while",true);
			_validKeywords.Add("with",true);
			_validKeywords.Add("withevents",true);
			_validKeywords.Add("writeonly",true);
			_validKeywords.Add("xor",true);
			_validKeywords.Add("partial",true);
			// Preprocessors
			_validKeywords.Add("region",true);

			_validChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_";
			_bCaseSensitive = false;
		}
		#endregion
		#endregion


		#region Windows API
		[System.Runtime.InteropServices.DllImport("user32", EntryPoint = "SendMessageA")]
		private static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);
		#endregion

		public SourceCodeViewer()
		{
			InitializeComponent();
			Dock = DockStyle.Fill;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Handlers are detached before the text box and tooltip are disposed, so a late
				// scroll or paint does not reach disposed controls.
				richTextBox1.VScroll -= new System.EventHandler(this.richTextBox1_VScroll);
				picInfo.Paint -= new System.Windows.Forms.PaintEventHandler(this.picInfo_Paint);
				HelpRequested -= new HelpEventHandler(this.SourceCode_HelpRequested);
				Controls.Remove(richTextBox1);
				richTextBox1.Dispose();
				richTextBox1 = null;
				toolTip1.Dispose();
				toolTip1 = null;
			}
			
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			toolTip1 = new System.Windows.Forms.ToolTip(components);
			lblSourceFile = new EllipsisLabel();
			panel1 = new System.Windows.Forms.Panel();
			richTextBox1 = new CodeTextBox();
			picInfo = new System.Windows.Forms.PictureBox();
			panel2 = new System.Windows.Forms.Panel();
			label1 = new EllipsisLabel();
			panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(picInfo)).BeginInit();
			panel2.SuspendLayout();
			SuspendLayout();
			// 
			// toolTip1
			// 
			toolTip1.AutomaticDelay = 0;
			// 
			// lblSourceFile
			// 
			lblSourceFile.BackColor = System.Drawing.SystemColors.ControlDark;
			lblSourceFile.Dock = System.Windows.Forms.DockStyle.Top;
			lblSourceFile.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			lblSourceFile.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			lblSourceFile.Location = new System.Drawing.Point(0, 20);
			lblSourceFile.Name = "lblSourceFile";
			lblSourceFile.Size = new System.Drawing.Size(660, 23);
			lblSourceFile.TabIndex = 6;
			lblSourceFile.Text = " File name:";
			lblSourceFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			lblSourceFile.Trimming = System.Drawing.StringTrimming.EllipsisPath;
			// 
			// panel1
			// 
			panel1.Controls.Add(richTextBox1);
			panel1.Controls.Add(picInfo);
			panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			panel1.Location = new System.Drawing.Point(0, 43);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(660, 309);
			panel1.TabIndex = 7;
			// 
			// richTextBox1
			// 
			richTextBox1.BackColor = System.Drawing.SystemColors.Window;
			richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			richTextBox1.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			richTextBox1.Location = new System.Drawing.Point(45, 0);
			richTextBox1.Name = "richTextBox1";
			richTextBox1.ReadOnly = true;
			richTextBox1.Size = new System.Drawing.Size(615, 309);
			richTextBox1.TabIndex = 0;
			richTextBox1.Text = "";
			richTextBox1.WordWrap = false;
			richTextBox1.VScroll += new System.EventHandler(this.richTextBox1_VScroll);
			// 
			// picInfo
			// 
			picInfo.BackColor = System.Drawing.SystemColors.Window;
			picInfo.Dock = System.Windows.Forms.DockStyle.Left;
			picInfo.Location = new System.Drawing.Point(0, 0);
			picInfo.Name = "picInfo";
			picInfo.Size = new System.Drawing.Size(45, 309);
			picInfo.TabIndex = 4;
			picInfo.TabStop = false;
			picInfo.Paint += new System.Windows.Forms.PaintEventHandler(this.picInfo_Paint);
			// 
			// panel2
			// 
			panel2.Controls.Add(label1);
			panel2.Dock = System.Windows.Forms.DockStyle.Top;
			panel2.Location = new System.Drawing.Point(0, 0);
			panel2.Name = "panel2";
			panel2.Size = new System.Drawing.Size(660, 20);
			panel2.TabIndex = 4;
			// 
			// label1
			// 
			label1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(243)), ((System.Byte)(240)), ((System.Byte)(218)));
			label1.Dock = System.Windows.Forms.DockStyle.Fill;
			label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			label1.Location = new System.Drawing.Point(0, 0);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(660, 20);
			label1.TabIndex = 0;
			label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			label1.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			// 
			// SourceCodeViewer
			// 
			Controls.Add(panel1);
			Controls.Add(lblSourceFile);
			Controls.Add(panel2);
			Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			Name = "MemorySourceCodeControl";
			Size = new System.Drawing.Size(660, 352);
			HelpRequested += new HelpEventHandler(this.SourceCode_HelpRequested);
			panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(picInfo)).EndInit();
			panel2.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion

		#region parser - doesn't work with non server style code

		/// <summary>
		/// Parse text - non script based text
		/// </summary>
		/// <param name="source">The source text to parse</param>
		/// <param name="iStartPos">The position in source to start parsing at</param>
		/// <returns></returns>
		private string ParseDefault(string source, ref int iStartPos)
		{
			int i = iStartPos;
			int length = source.Length;
			int iTokenStart = iStartPos;

			// Only spaces and tabs are consumed; newlines fall through to ParseText.
			while ((i < length))
			{
				if ((source[i] == ' ') || (source[i] == '\t'))
				{
					i ++;
				}
				else
				{
					break;
				}
			}

			iStartPos = i;

			return source.Substring(iTokenStart, i - iTokenStart);
		}

		/// <summary>
		/// Parses a comment of the form <!-- --> or /* */ or //\n
		/// </summary>
		/// <param name="source">The source text to parse</param>
		/// <param name="iStartPos">The position in source to start parsing at</param>
		/// <returns></returns>
		private string ParseComment(string source, ref int iStartPos, CommentRule cPair)
		{
			int iTokenEnd = 0;	// End position of string, default to end of source
			int iTokenStart = iStartPos;
			int iLength;		// Length of string to parse
			int iPos;

			iLength = source.Length;
			// The caller passes the position just past the start marker, so the search for the
			// end marker starts there and the start marker cannot be taken as its own end.
			iPos = iStartPos;

			// Format comment: <Comment Start Tag>Comment<Comment End Tag>
			iTokenEnd = source.IndexOf(cPair.EndMarker, iPos);
			// No end tag
			if (iTokenEnd == -1)
			{
				// An unterminated comment runs to the end of the source.
				iTokenEnd = iLength ;
			}
			else
			{
				// The end marker is included in the comment, so for "//" the newline belongs to
				// the comment block.
				iTokenEnd += cPair.EndMarker.Length;
			}

			iStartPos = iTokenEnd;
			
			return source.Substring(iTokenStart, iTokenEnd - iTokenStart);
		}

		/// <summary>
		/// Parses a tag
		/// </summary>
		/// <param name="source">The source text to parse</param>
		/// <param name="iStartPos">The position in source to start parsing at</param>
		/// <returns></returns>

		private string ParseTag(string source, ref int iStartPos, TagRule tPair)
		{
			int iTokenStart = iStartPos;
			int iLength;		// Length of string to parse

			// Length of string
			iLength = source.Length;

			// Format tag: <Tag>
			while (iStartPos < iLength)
			{
				// Quoted values are skipped as whole strings, so a '>' inside quotes does not end
				// the tag.
				if (_singleStringPairs.Contains(source[iStartPos]))
				{
					StringRule sPair = (StringRule)_singleStringPairs[source[iStartPos]];
					ParseString(source, ref iStartPos, sPair);
					continue;
				}
				else if (source[iStartPos] == tPair.EndTag)
				{
					iStartPos++;
					break;
				}

				iStartPos++;
			}

			// An unclosed tag takes the rest of the source.
			return source.Substring(iTokenStart, iStartPos - iTokenStart);
		}

		/// <summary>
		/// Parse a string
		/// </summary>
		/// <param name="source">The source text to parse</param>
		/// <param name="iStartPos">The position in source to start parsing at</param>
		/// <returns></returns>
		private string ParseString(string source, ref int iStartPos, StringRule sPair)
		{
			int iTokenStart = iStartPos;
			bool bIsVerbatim = false;

			// A string counts as verbatim only when the character right before the delimiter is
			// the rule's Literal; for C# that is @, so @"a\" ends at the second quote rather than
			// being escaped.
			if (iStartPos >= 1 && source[iStartPos - 1] == sPair.Literal)
				bIsVerbatim = true;

			iStartPos ++;	// Skip past the first encapsulation character
			int iLength = source.Length;

			// Parse for characters until we receive one not escaped
			while (true)
			{
				// Parsing stops one character short of the end, so a closing delimiter on the very
				// last character is left outside the token and output as plain text by the caller.
				if (iStartPos >= iLength - 1)
					return source.Substring(iTokenStart, iStartPos - iTokenStart);
				else if (bIsVerbatim == false && source[iStartPos] == sPair.EscapeCharacter && iStartPos < iLength - 1)
					iStartPos = iStartPos + 2;	// Skip the escaped character, could escape the end of string marker
				else if (source[iStartPos] == sPair.StringDelimiter)
				{
					iStartPos ++;
					return source.Substring(iTokenStart, iStartPos - iTokenStart);
				}
				else
					iStartPos ++;
			}
		}

		/// <summary>
		/// Parse text
		/// </summary>
		/// <param name="source">The source text to parse</param>
		/// <param name="iStartPos">The position in source to start parsing at</param>
		/// <returns></returns>
		private string ParseWord(string source, ref int iStartPos)
		{
			int iTokenEnd = 0;	// End position of word, default to end of source
			int i;
			int iLength;		// Length of word to parse

			iLength = source.Length;
			i = iStartPos;

			// Read in letters while we can find them, and not any other filter
			while (i < iLength)
			{
				if (_validChars.IndexOf(source[i]) != -1)
				{
					i++;
				}
				else
				{
					break;
				}
			}

			iTokenEnd = i;

			string word = source.Substring(iStartPos, iTokenEnd - iStartPos);
			iStartPos = iTokenEnd;
			return word;
		}

		/// <summary>
		/// Parse text that is not a keyword
		/// </summary>
		/// <param name="source">The source text to parse</param>
		/// <param name="iStartPos">The position in source to start parsing at</param>
		/// <returns></returns>		
		private string ParseText(string source, ref int iStartPos)
		{
			int iTokenStart = iStartPos;
			int iTokenEnd = 0;
			int iLength = source.Length;

			while (iStartPos < iLength)
			{
				// Text stops at any word character or string delimiter, so each OutputText pass
				// hands those to their own parsers.
				if (_validChars.IndexOf(source[iStartPos]) != -1 || _singleStringPairs.ContainsKey(source[iStartPos]))
				{
					break;
				}
				else
					iStartPos ++;
			}

			iTokenEnd = iStartPos;

			return source.Substring(iTokenStart, iTokenEnd - iTokenStart);
		}

		#endregion

		#region Output

		#region Default Language
		/// <summary>
		/// Output a character
		/// Useful when a language has a character that is always a marker, but doesn't require
		/// a unique code path for that to be output.
		/// </summary>
		/// <param name="output">Character to output</param>
		private void OutputDefault(char output)
		{
			_rtf.AppendChar(output);
		}

		/// <summary>
		/// Output a string
		/// </summary>
		/// <param name="output">String to output</param>
		private void OutputDefault(string output)
		{
			// Empty strings are skipped so no empty run is written.
			if (output.Length > 0)
				_rtf.AppendText(output);
		}

		/// <summary>
		/// Start a new output block
		/// </summary>
		private void OutputDefault()
		{
			// Colour index 1 ends a coloured block by switching back to the default colour.
			_rtf.AppendColorIndex(1);
		}
		#endregion

		#region ASP Language
		private void OutputASP(string output)
		{
			string sTemp;
			int i;
			int iOutputLength;
			bool bNextSpace;

			// ASP can contain HTML as well as embedded scripts.
			i = output.IndexOfAny(new char[]{' ','\t','\n'});

			OutputBlock(RtfWriter.RtfOutputBlock.Tag);
			OutputDefault(output[0]);
			OutputBlock(RtfWriter.RtfOutputBlock.Normal);
			if (i == -1)
			{
				// Without a blank the text between the first and last characters is output
				// uncoloured, assuming the tag ends with its end character.
				OutputDefault(output.Substring(1, output.Length - 2));
				OutputBlock(RtfWriter.RtfOutputBlock.Tag);
				OutputDefault(output[output.Length - 1]);
				OutputDefault();
				return;
			}
			else
			{
				OutputDefault(output.Substring(1, i - 1));
				OutputDefault();
			}

			iOutputLength = output.Length;
			// A word right after a blank is an attribute name and is coloured as Property; a word
			// after '=' is a value and is coloured as Tag.
			bNextSpace = true;

			// Split the text into "words", identified by spaces, tabs, or carriage control characters
			// Also identified by a quotation block.
			while (i < iOutputLength)
			{
				if (_singleStringPairs.Contains(output[i]))
				{
					StringRule sPair = (StringRule)_singleStringPairs[output[i]];
					sTemp = ParseString(output, ref i, sPair);
					OutputBlock(RtfWriter.RtfOutputBlock.Tag);
					OutputDefault(sTemp);
					bNextSpace = false;
					OutputDefault();
				}
				else if (output[i] == ' ' || output[i] == '\t')
				{
					bNextSpace = true;
					OutputDefault(output[i]);
					i++;
				}
				else
				{
					if (output[i] == '=')
						bNextSpace = false;

					if (_validChars.IndexOf(output[i]) != -1)
					{
						sTemp = ParseWord(output, ref i);
						if (bNextSpace)
							OutputBlock(RtfWriter.RtfOutputBlock.Property);
						else
							OutputBlock(RtfWriter.RtfOutputBlock.Tag);

						OutputDefault(sTemp);
						OutputDefault();
					}
					else
					{
						sTemp = ParseText(output, ref i);
						OutputBlock(RtfWriter.RtfOutputBlock.Tag);
						OutputDefault(sTemp);
						OutputDefault();
					}
				}
			}
		}


		/// <summary>
		/// Handle Script tags if they are encountered
		/// </summary>
		/// <param name="strNext">The remainder of the source to parse</param>
		/// <param name="scTag">The script tag that was hit</param>
		/// <param name="iPos">The current position being checked by the calling routine</param>
		/// <param name="strOut">The script text</param>
		/// <param name="strType">The type of code blocked returned</param>
		private void HandleScriptTags(string strNext, string scTag, ref int iPos, ref string strOut, ref string strType)
		{
			int iEndTagPos;
			int iLanguagePos;
			string strNextUpper;

			// If we've hit a tag that starts with script
			if (scTag.Length >= 8 && scTag.Substring(0,7).ToUpper() == "<SCRIPT")
			{
				// And it is a closed tag
				if (scTag[7] == ' ' || scTag[7] == '>')
				{
					// Find the end tag </Script> string
					strNextUpper = strNext.ToUpper();
					// The end tag is searched from iPos, the position after the opening tag,
					// ignoring case.
					iEndTagPos = strNextUpper.IndexOf("</SCRIPT>",iPos);
					strOut = "";
					strType = "";
					// We have an ending tag
					if (iEndTagPos != -1)
					{
						// Extract the code block
						strOut = strNext.Substring(iPos,iEndTagPos - iPos);
						// And the script tag
						iLanguagePos = scTag.ToUpper().IndexOf("LANGUAGE");

						// Make sure we have it
						if (iLanguagePos > 0)
						{
							scTag = scTag.Substring(iLanguagePos).ToUpper();
							
							// We have the proper portion of the string, see if we have a valid name
							iLanguagePos = scTag.IndexOf('=');
							if (iLanguagePos >= 0)
							{
								iLanguagePos ++;
								for (;iLanguagePos < scTag.Length; iLanguagePos++)
								{
									// Get the next character in the string
									if (scTag[iLanguagePos] != ' ')
										break;
								}
								int iLanguageOffset = iLanguagePos;
								for (;iLanguagePos < scTag.Length; iLanguagePos++)
								{
									// Get the next character in the string
									if (scTag[iLanguagePos] == ' ' || scTag[iLanguagePos] == '>')
										break;
								}
								strType = scTag.Substring(iLanguageOffset,iLanguagePos - iLanguageOffset);
								// Look at only inside the quotation marks if present
								// Line below *should* also handle single quote case
								if (strType[0] == '\'' || strType[0] == '"')
								{
									strType = strType.Substring(1,strType.Length - 2);
								}
							}
						}
						iPos = iEndTagPos;
					}
				}
			}
		}
		#endregion

		#region Text Handling
		/// <summary>
		/// Parse and colour the source text
		/// Formats are undefined at this point, so expecting it to be per the original
		/// document format.
		/// </summary>
		/// <param name="source">The source text to output</param>
		private void OutputText(string source)
		{
			int i = 0;
			int iLength = source.Length;

			while (i < iLength)
			{
				string sTemp = "";
				string sTempLowerCase;
				char cTemp = source[i];
				int iStartPos = i; // This is the start of the parse

				if (cTemp == ' ' || cTemp == '\t')
				{
					sTemp = ParseDefault(source, ref i);
				}
				else if (_singleStringPairs.ContainsKey(cTemp))
				{
					StringRule sPair = (StringRule)_singleStringPairs[cTemp];
					sTemp = ParseString(source, ref i, sPair);
					OutputBlock(RtfWriter.RtfOutputBlock.String);
					OutputDefault(sTemp);
					OutputDefault();
					sTemp = "";
				}
				else if (_validChars.IndexOf(cTemp) != -1)
				{
					sTemp = ParseWord(source, ref i);
					// For case-insensitive languages keywords are looked up in lower case, which
					// is why the VB tables are all lower case.
					if (_bCaseSensitive)
						sTempLowerCase = sTemp;
					else
						sTempLowerCase = sTemp.ToLower();
					if (_validKeywords.ContainsKey(sTempLowerCase))
					{
						OutputBlock(RtfWriter.RtfOutputBlock.Keyword);
						OutputDefault(sTemp);
						OutputDefault();
						sTemp = "";
					}
					else
					{
						if (_bCaseSensitive)
							sTempLowerCase = sTemp;
						else
							sTempLowerCase = sTemp.ToLower();

						if (_multiLineCommentPairs.Contains(sTempLowerCase))
						{
							CommentRule cPair = (CommentRule)_multiLineCommentPairs[sTempLowerCase];
							// A whole word comment marker such as rem only colours the marker word
							// itself; the rest of the line is parsed normally.
							if (cPair.WholeMatch)
							{
								OutputBlock(RtfWriter.RtfOutputBlock.Comment);
								OutputDefault(sTemp);
								OutputDefault();
								sTemp = "";
							}
						}
					}
				}
				else
				{
					sTemp = ParseText(source, ref i);

					// Search for a valid comment tag (partial)
					foreach (System.Collections.DictionaryEntry pair in _multiLineCommentPairs)
					{
						CommentRule cPair = (CommentRule)pair.Value;
						int iPos = sTemp.IndexOf(cPair.StartComment);
						if (cPair.WholeMatch == false && iPos != -1)
						{
							// The text before the marker is output uncoloured, then the marker and
							// the comment body are coloured together.
							sTemp = sTemp.Substring(0,iPos);

							// Output the part of string portion that isn't a comment, and start a comment block
							OutputDefault(sTemp);
							OutputBlock(RtfWriter.RtfOutputBlock.Comment);
							// Ok, now we found the start of a comment block that contains the rest
							// Now get the comment block, which will move the next character to the end of the block
							OutputDefault(source.Substring(iStartPos + iPos,cPair.StartComment.Length));
							// Parsing resumes straight after the marker, and ParseComment moves i
							// past the end of the comment.
							i = iStartPos + iPos + cPair.StartComment.Length;
							sTemp = ParseComment(source, ref i, cPair);
							OutputDefault(sTemp);
							// Finish the comment block
							OutputDefault();
							sTemp = "";
							break;
						}
					}

					string strScript = "";
					string strType = "";

					// See if we have the start of a tag
					foreach (System.Collections.DictionaryEntry pair in _tagPairs)
					{
						TagRule tPair = (TagRule)pair.Value;
						int iPos = sTemp.IndexOf(tPair.StartTag);
						if (iPos != -1)
						{
							sTemp = sTemp.Substring(0,iPos);

							// Output the part of string portion that isn't a tag
							OutputDefault(sTemp);
							string pass = tPair.StartTag.ToString();
							// Now get the tag, which will move the next character to the end of the tag
							i = iStartPos + iPos + 1;	// Just move past the start character
							sTemp = ParseTag(source, ref i, tPair);
							pass += sTemp;
							OutputASP(pass);
							sTemp = "";	// Mark as handled
							// A script tag carries its code up to the end tag
							HandleScriptTags(source, pass, ref i, ref strScript, ref strType);
							break;
						}
					}

					// This requires a non-empty script body; an empty one leaves i at the end of
					// the opening tag.
					if (strScript.Length != 0)
					{
						// Script bodies are coloured with the tables of their language, then the
						// HTML tables are put back; other languages are appended uncoloured.
						switch (strType)
						{
							case "C#":
							case "CS":
							case "CSHARP":
								CSharpInitHashtables();
								OutputText(strScript);
								HTMLInitHashtables();
								break;
							case "VB":
							case "VISUALBASIC":
								VBInitHashtables();
								OutputText(strScript);
								HTMLInitHashtables();
								break;
							default:
								_rtf.AppendText(strScript);
								break;
						}
					}
				}

				//  Output the text that was handled, if a language specific format didn't
				if (sTemp.Length > 0)
					OutputDefault(sTemp);
			}
		}
		#endregion
		#endregion


		#region Public Functions
		/// <summary>
		/// Gets or sets the source file name
		/// </summary>
		public string SourceFile
		{
			set 
			{ 
				this._sourceFile = value; 
			}
			get
			{
				return this._sourceFile;
			}
		}

		/// <summary>
		/// Resets the source code control to empty settings with no source file name
		/// </summary>
		public void Reset()
		{
			richTextBox1.Clear();
			// The label keeps its prefix so a later file name can be appended in the same format.
			lblSourceFile.Text = " File name:   ";
		}

		/// <summary>
		/// Display the coloured source, ready to be printed to an RTF control
		/// </summary>
		public void RefreshSource()
		{
			string sSourceFile = this._sourceFile;

			// An empty file name clears the text and the gutter and forgets the open file, so the
			// next non-empty name is always reloaded.
			if (sSourceFile.Length == 0)
			{
				richTextBox1.Clear();
				picInfo.Refresh();
				_openSourceFile = string.Empty;
				return;
			}

			// The comparison ignores case because Windows paths are case insensitive, so reopening
			// the same file skips reparsing and keeps the scroll position.
			if (_openSourceFile.ToLower() == sSourceFile.ToLower())
				return;

			// The extension picks the keyword, comment and string tables; the parse must run after
			// this because OutputText reads the tables set here.
			string extension = System.IO.Path.GetExtension(sSourceFile).ToLower();
			switch (extension)
			{	// Handling for .NET CodeBehind
				case ".ashx":
				case ".cs":
					// .ashx is coloured as C#.
					CSharpInitHashtables();
					break;
				case ".vb":
					VBInitHashtables();
					break;
				case ".asmx":
				case ".aspx":
				case ".asax":
				case ".ascx":
				case ".master":
					HTMLInitHashtables();	
					break;
				default:
					// Unknown extensions get empty tables, so only plain text colouring applies.
					TextInitHashtables();		
					break;
			}


			// Slurp the document in
			StreamReader sr = new StreamReader(sSourceFile);
			string source = sr.ReadToEnd();
			sr.Close();

			// Parse the document and syntax colour
			_rtf = new RtfWriter();
			OutputText(source);

			// Display the results
			richTextBox1.Rtf = _rtf.Result;

			// Stored only after a successful parse and display, so a failed read leaves the old
			// name and a retry is not skipped.
			_openSourceFile = sSourceFile;

			lblSourceFile.Text = " File name:   " + _openSourceFile;
		}

		/// <summary>
		/// Gets the first line visible in the control
		/// </summary>
		/// <param name="c">Control to query</param>
		private int _GetRichTextNumLines(Control c)
		{
			const int EM_GETFIRSTVISIBLELINE = 0xce;

			int retLines;

			// The control handle is passed as a 32 bit int for the SendMessage call.
			retLines = SourceCodeViewer.SendMessage(c.Handle.ToInt32(), EM_GETFIRSTVISIBLELINE,0,0);
			return retLines;
		}

		/// <summary>
		/// Set the highlighted line in the source file
		/// </summary>
		/// <param name="iLine">Line to highlight</param>
		public void ScrollToLine(int iLine)
		{
			// Scrolling to three lines before the target leaves some context above the allocating
			// line instead of pinning it to the top edge.
			richTextBox1.ScrollToLine(iLine - 3);
			richTextBox1.Refresh();
			// Refresh control to required lines
			this.RefreshLineNumber();
		}

		/// <summary>
		/// Sets the current sources Object Information
		/// </summary>
		/// <param name="currentObjectInfo"></param>
		public void ShowObject(ObjectInfoUI currentObjectInfo)
		{
			// While the panel is hidden the object is only remembered, and _boolDataSet = false
			// marks it as pending until SetVisibility shows the panel.
			if(_boolVisible == false)
			{
				// Set the info
				_currentObjectInfo = currentObjectInfo;
				// turn on the flag
				_boolDataSet = false;
			}
			else
			{
				this.SwitchInObjectInfo(currentObjectInfo);				
				_boolDataSet = true;
			}
		}

		/// <summary>
		/// Called when the display changes, so we can get an update to the display
		/// </summary>
		/// <param name="currentObjectInfo"></param>
		private void SwitchInObjectInfo(ObjectInfoUI currentObjectInfo)
		{
			// Get the file name
			string hash = null;
			int lineNumber = -1;

			// update the name 
			this.label1.Text = string.Format(" Object: {0} allocated by {1}",
				currentObjectInfo.Description,
				currentObjectInfo.AllocationMethod);

			toolTip1.SetToolTip(this.label1, this.label1.Text);

			FunctionInfo[] callStack = currentObjectInfo.CallStack;
				
			// Only the top frame of the call stack is used; an empty stack means no source
			// location is known.
			if(callStack.Length > 0)
			{
				FunctionInfo info = callStack[0];

				hash = info.FilePath;
				// FirstCodeLine is cast to int and passed to ScrollToLine, which offsets it by
				// three lines.
				lineNumber = (int)info.FirstCodeLine;				

				// Now get the file from the database - using the helper function
				string tempFileName = AppSettings.GetOrCreateGuidEntry(ModuleId).ResolveSourcePath(hash, info.FileHash);

				// Check
				if(tempFileName.Length > 0)
				{
					// Found it, so redisplay
					// Show it
					this.richTextBox1.Show();

					// Set the source file name - that sets our internal var
					this.SourceFile = tempFileName;
									
					// Show it
					this.RefreshSource();

					// Set the line
					this.ScrollToLine(lineNumber);
				}
				else
				{
					// Nope, so clear it
					Reset();
					// Set the source file name - that sets our internal var
					this.SourceFile = string.Empty;
					// Display it
					this.RefreshSource();

					// Hide it
					this.lblSourceFile.Text = " There is no source code available for the allocation of this object";				
				}
			}
			else
			{
				// Nope, so clear it
				Reset();
				// Set the source file name - that sets our internal var
				this.SourceFile = string.Empty;
				// Show it
				this.RefreshSource();

				// Hide it
				this.lblSourceFile.Text = " There is no source code available for the allocation of this object";
				
			}

		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Refresh the current line display
		/// </summary>
		private void RefreshLineNumber()
		{
			// Get the position of the text, if it changes, refresh the display
			int newCharIndex = this.richTextBox1.GetPositionFromCharIndex(0).Y;
			// Comparing the Y position of character 0 detects any vertical scroll without querying
			// the scroll bar.
			if(newCharIndex != _topCharIndex)
			{
				_topCharIndex = newCharIndex;
				picInfo.Refresh();
			}
		}

		/// <summary>
		/// Called after the line numbers to the left of the source code need repainting
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void picInfo_Paint(object sender, PaintEventArgs e)
		{
			// Avoids a full refresh, if the file isn't yet loaded
			if (this.SourceFile == string.Empty)
				return;
			
			Graphics g = e.Graphics;
			// The line pitch is taken from the text box font so the gutter numbers step at the
			// same height as the text rows; a different font here would drift the numbers away
			// from their lines.
			int height = (int)g.MeasureString("A",richTextBox1.Font).Height;
			Font lineFont = new Font("Arial", 8);
			Brush lineBrush = new SolidBrush(Color.Gray);
			Pen linePen = new Pen(Color.Gray);

			// Produce border line
			linePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
			// The dotted border is drawn at x = 42, just inside the 45 pixel wide gutter, and only
			// over the clipped area being repainted.
			g.DrawLine(linePen,42, e.ClipRectangle.Top,42, e.ClipRectangle.Bottom);

			// Figure out how many lines printed, until displayed are exceeded
			Point _topOfText = richTextBox1.GetPositionFromCharIndex(0);
			// Offset of the first visible line's top within a line height; e.g. a top Y of -37
			// with a height of 15 gives -37 - 15*(-2) = -7, so numbering starts 7 pixels above the
			// box and stays aligned with partially scrolled text.
			int spaceToTopOfLine = _topOfText.Y - height * (_topOfText.Y / height);
			int vertLine = spaceToTopOfLine;
			vertLine++;

			// EM_GETFIRSTVISIBLELINE is zero based while the gutter shows one based numbers, hence
			// the +1.
			int lineNum = this._GetRichTextNumLines(richTextBox1) + 1;

			// Numbers are drawn until the gutter height is filled, so numbers past the end of the
			// file are drawn too.
			while    (vertLine < picInfo.Height)
			{
				// Draw the line number
  				g.DrawString( lineNum.ToString(), lineFont, lineBrush, 0, vertLine ); 
				lineNum++;
				vertLine += height;
			}

			// The pen is disposed here, like the font and brush.
			lineFont.Dispose();
			lineBrush.Dispose();
			linePen.Dispose();
		}

		/// <summary>
		/// Scrolling needs to refresh the line number area
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void richTextBox1_VScroll(object sender, System.EventArgs e)
		{
			this.RefreshLineNumber();
		}
		#endregion

		#region IEditorControl Members

		public void SetVisibility(bool visible)
		{
			_boolVisible = visible;
			// if we have visibility and we have unused data
			if(_boolVisible == true && _boolDataSet == false)
			{
				SwitchInObjectInfo(_currentObjectInfo);
				_boolDataSet = true;
			}
		}

		public bool PanelVisible
		{
			get
			{
				return _boolVisible;
			}
		}
		#endregion

		private void SourceCode_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			// Help topic 4050 is shown for this panel, and the event is marked handled so no
			// parent shows its own help.
			HelpLauncher.ShowHelp((Control)this, 4050);
			hlpevent.Handled = true;
		}


		#region Private Language Specific Helper classes
		/// <summary>
		/// A pair of string marker delimiters
		/// </summary>
		private struct StringRule
		{
			char _stringCharacter;
			char _escapeCharacter;
			char _verbatimCharacter;
		
			public StringRule(char stringCharacter, char escapeCharacter)
			{
				_stringCharacter = stringCharacter;
				_escapeCharacter = escapeCharacter;
				// The null character only matches a literal null before the delimiter, so
				// non-verbatim rules effectively never turn verbatim.
				_verbatimCharacter = '\0'; // null character, so will never be matched
			}

			public StringRule(char stringCharacter, char escapeCharacter, char literal)
			{
				_stringCharacter = stringCharacter;
				_escapeCharacter = escapeCharacter;
				_verbatimCharacter = literal; // used in C# for non-escaped strings
			}

			public char Literal
			{
				get
				{
					return _verbatimCharacter;
				}
				set
				{
					_verbatimCharacter = value;
				}
			}

			public char StringDelimiter
			{
				get
				{
					return _stringCharacter;
				}
			}

			public char EscapeCharacter
			{
				get
				{
					return _escapeCharacter;
				}
			}
		}

		/// <summary>
		/// A pair of multiline comment delimiters
		/// </summary>
		private struct CommentRule
		{
			string _startComment;
			string _endComment;
			bool _wholeWord;

			public CommentRule(string startComment, string endComment, bool wholeWord)
			{
				_startComment = startComment;
				_endComment = endComment;
				_wholeWord = wholeWord;
			}
			
			public string StartComment
			{
				get
				{
					return _startComment;
				}
			}

			public string EndMarker
			{
				get
				{
					return _endComment;
				}
			}

			public bool WholeMatch
			{
				get
				{
					return _wholeWord;
				}
			}
		}

		/// <summary>
		/// A pair of tag delimiters
		/// </summary>
		private struct TagRule
		{
			char _startTag;
			char _endTag;
		
			public TagRule(char startTag, char endTag)
			{
				_startTag = startTag;
				_endTag = endTag;
			}

			public char StartTag
			{
				get
				{
					return _startTag;
				}
			}

			public char EndTag
			{
				get
				{
					return _endTag;
				}
			}
		}
		#endregion
	}
}
