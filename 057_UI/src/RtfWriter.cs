/// <summary>
/// Provides code to generate RTF views of reports.
/// </summary>
internal sealed class RtfWriter
{
	/// <summary>
	/// The kinds of text the source view colours; each is its colour's index in the header's
	/// colour table (black, red, green, blue, dark red).
	/// </summary>
	internal enum RtfOutputBlock
	{
		Normal = 1,
		Property = 2,
		Comment = 3,
		Keyword = 4,
		Tag = 5,
		String = 5
	}

	#region Fields (3) 

	private System.Text.StringBuilder _text;
	private bool _requiresSpace;
	private int _currentCharSet;

	#endregion Fields 

	#region Constructors (1) 

	/// <summary>
	/// Initializes a new instance of the <see cref="RtfWriter"/> class.
	/// </summary>
	public RtfWriter()
	{
		_text = new System.Text.StringBuilder();
		_text.Append(@"{\rtf1\ud\deff0\deflang1033{\fonttbl{\f0\fnil\fcharset0 Courier New;}}{\colortbl ;\red0\green0\blue0;" +
			@"\red255\green0\blue0;\red0\green128\blue0;\red0\green0\blue255;\red163\green21\blue21;}\viewkind4\uc1\pard\f0\fs20");	//RTF header
		_currentCharSet = 1;
		_requiresSpace = true;
	}

	#endregion Constructors 

	#region Properties (1) 

	/// <summary>
	/// Returns a string containing the rtf document.
	/// </summary>
	public string Result
	{
		get { return _text.ToString() + "}" + (_currentCharSet == 1 ? "" : "}"); }
	}

	#endregion Properties 

	#region Methods (3) 

	/// <summary>
	/// Adds a string to the rtf document
	/// </summary>
	public void AppendText(string s)
	{
		//Add each character of the string.
		for (int i = 0, length = s.Length; i < length; i++)
		{
			AppendChar(s[i]);
		}
	}
	/// <summary>
	/// Changes the color used to draw entries in the document.
	/// </summary>
	/// <param name="colorn">The colour index to switch to.</param>
	public void AppendColorIndex(int colorn)
	{
		_text.Append(@"\cf" + colorn);
		_requiresSpace = true;
	}
	/// <summary>
	/// Adds a character to the rtf document.
	/// </summary>
	public void AppendChar(char s)
	{
		int ss = s;
		//Handle low ASCII characters in one font.
		if (s <= 255 && s >= 0)
		{
			// A character from 0..255 after a Unicode run closes that run's group so later text is
			// back at the document level.
			if (_currentCharSet != 1)
			{
				_text.Append("}");
				_currentCharSet = 1;
			}

			// Each branch records whether the next plain character needs a space to end the
			// previous control word.
			switch (s)
			{
				// Carriage returns are dropped so that "\r\n" yields a single \par.
				case '\r':
					break;
				case '\\':
					_text.Append(@"\\");
					_requiresSpace = false;
					break;
				case '{':
					_text.Append(@"\{");
					_requiresSpace = false;
					break;
				case '}':
					_text.Append(@"\}");
					_requiresSpace = false;
					break;
				case '\n':
					_text.Append("\\par\n");
					_requiresSpace = false;
					break;
				case '\t':
					_text.Append(@"\tab");
					_requiresSpace = true;
					break;
				default:
					{
						if (_requiresSpace)
						{
							_text.Append(' ');
							_requiresSpace = false;
						}

						// Control characters other than those handled above are printed as dots.
						if (ss > 31 && ss <= 255)
						{
							_text.Append(s);
						}
						else
						{
							_text.Append('.');
						}
						break;
					}
			}
		}
		else
		{
			//Find the group setting that suits this character's range
			int n = 1;
			// The group number is chosen only by the value of the char, which is at most 65535, so
			// the n = 3 branch covers 65281..65535 and n = 4 is never reached from a char.
			if (ss > 255 && ss <= 65280)
				n = 2;
			else if (ss > 65280 && ss <= 16711680)
				n = 3;
			else
				n = 4;

			//If it's different from the last one open a new group.
			if (n != _currentCharSet)
			{
				if (_currentCharSet != 1)
				{
					_text.Append("}");
				}
				_text.Append(@"{\uc" + n);
				_currentCharSet = n;
			}

			//Handle the typical case of unicode characters.
			_text.Append(@"\u" + ss + new string('?', n));
			_requiresSpace = false;
		}
	}

	#endregion Methods 
}
