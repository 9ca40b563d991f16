/*
 * Turns SQL text into an RTF document coloured token by token. RtfStringFromSql lexes the SQL into
 * coloured tokens, gives each distinct colour an index in the RTF colour table, and appends each
 * token's text as escaped by RtfFromString. The colour table is written afterward. In it, the
 * window-text colour is swapped for the caller's foreground, and when the output is disabled every
 * colour is dimmed through a colour matrix over the background.
 */
using ZalriLio.Shared.Controls.SQL;
using SQLLexer = ZalriLio.Shared.Controls.SQL.SQLLexer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
  public static class SqlHighlighter
  {
    static SqlHighlighter()
    {
      HashSet<string> stringSet = new HashSet<string>((IEqualityComparer<string>) StringComparer.InvariantCultureIgnoreCase);
      stringSet.Add("image");
      stringSet.Add("text");
      stringSet.Add("uniqueidentifier");
      stringSet.Add("tinyint");
      stringSet.Add("smallint");
      stringSet.Add("int");
      stringSet.Add("integer");
      stringSet.Add("smalldatetime");
      stringSet.Add("real");
      stringSet.Add("money");
      stringSet.Add("datetime");
      stringSet.Add("float");
      stringSet.Add("sql_variant");
      stringSet.Add("ntext");
      stringSet.Add("bit");
      stringSet.Add("dec");
      stringSet.Add("decimal");
      stringSet.Add("numeric");
      stringSet.Add("smallmoney");
      stringSet.Add("bigint");
      stringSet.Add("varbinary");
      stringSet.Add("varchar");
      stringSet.Add("binary");
      stringSet.Add("char");
      stringSet.Add("timestamp");
      stringSet.Add("nvarchar");
      stringSet.Add("nchar");
      stringSet.Add("xml");
      stringSet.Add("sysname");
    }

    /// <summary>
    /// Escapes one token's text for RTF. \cf selects colour index col, and \fs20 sets 10-point text
    /// because RTF sizes are in half-points.
    /// </summary>
    private static string RtfFromString(
      string text,
      int col,
      int highlightOffset,
      int highlightLength)
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "\\fs20 \\cf{0} ", col);
      int position = 0;
      foreach (char ch in text)
      {
        // Every call here passes highlightOffset -1 and highlightLength 0. Since position starts
        // at 0 and only grows, neither highlight check ever matches.
        if (position == highlightOffset)
          stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "\\fs20 \\highlight{0} \\cf{1}\\b ", 7, col);
        ++position;
        if (position == highlightOffset + highlightLength)
          stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "\\highlight0\\cf{0}\\b0 ", col);
        switch (ch)
        {
          case '\n':
            stringBuilder.Append("\\par\n");
            continue;
          // \r is dropped, so a CRLF pair yields a single \par.
          case '\r':
            continue;
          case '\\':
            stringBuilder.Append("\\\\");
            continue;
          case '{':
            stringBuilder.Append("\\{");
            continue;
          case '}':
            stringBuilder.Append("\\}");
            continue;
          default:
            if (ch >= 128)
            {
              if (ch < 256)
              {
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "\\'{0:x2}", (int) ch);
                continue;
              }
              stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "\\u{0}?", (int) ch);
              continue;
            }
            stringBuilder.Append(ch);
            continue;
        }
      }
      return stringBuilder.ToString();
    }

    public static string RtfStringFromSql(string sql, Color foreColour)
    {
      return SqlHighlighter.RtfStringFromSql(sql, foreColour, Color.White, true);
    }

    public static string RtfStringFromSql(
      string sql,
      Color foreColour,
      Color backColour,
      bool enabled)
    {
      return SqlHighlighter.RtfStringFromSql(sql, -1, 0, foreColour, backColour, enabled);
    }

    public static string RtfStringFromSql(
      string sql,
      int highlightStart,
      int highlightLength,
      Color foreColour,
      Color backColour,
      bool enabled)
    {
      List<Color> colorList = new List<Color>();
      StringBuilder bodyBuilder = new StringBuilder(sql.Length);
      using (IEnumerator<SQLLexer.ColoredToken> enumerator = new SQLLexer.EnumerableColorLexer(sql).GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          SQLLexer.ColoredToken current = enumerator.Current;
          // IndexOf returns -1 for an unseen colour, giving 0, so the colour is appended and takes
          // the new count as its index. Index 0 is left for the table's leading empty entry, so
          // tokens coloured blue, black, blue get indices 1, 2, 1.
          int colorIndex = colorList.IndexOf(current.Color) + 1;
          if (colorIndex <= 0)
          {
            colorList.Add(current.Color);
            colorIndex = colorList.Count;
          }
          bodyBuilder.Append(SqlHighlighter.RtfFromString(current.Text, colorIndex, -1, 0));
        }
      }
      // The header is built after the body because the colour table needs every colour the lexer
      // produced.
      StringBuilder rtfBuilder = new StringBuilder();
      rtfBuilder.Append("{\\rtf\\ansi{\\fonttbl{\\f0\\fmodern Courier New}}");
      // The empty entry before the first ; is colour 0, the reader's default, which is why token
      // indices start at 1.
      rtfBuilder.Append("{\\colortbl;");
      ColorMatrix colorMatrix = enabled ? null : ImageAttributeUtils.DisabledColourMatrix;
      for (int index = 1; index <= colorList.Count; ++index)
      {
        Color color = colorList[index - 1];
        // Tokens in the system window-text colour take foreColour instead. When not enabled, each
        // colour is run through DisabledColourMatrix and then overprinted on backColour.
        if (color == SystemColors.WindowText)
          color = foreColour;
        if (color.IsKnownColor)
          color = Color.FromKnownColor(color.ToKnownColor());
        if (colorMatrix != null)
          color = DrawingUtils.OverprintColour(backColour, DrawingUtils.TransformColour(colorMatrix, color));
        rtfBuilder.AppendFormat(CultureInfo.InvariantCulture, "\\red{0}\\green{1}\\blue{2};", color.R, color.G, color.B);
      }
      rtfBuilder.Append("}");
      rtfBuilder.Append(bodyBuilder.ToString());
      rtfBuilder.Append("}");
      return rtfBuilder.ToString();
    }

    private enum HighlightColour
    {
      Default = 1,
      Keyword = 2,
      Identifier = 3,
      Operator = 4,
      String = 5,
      SysFunc = 6,
      /// <summary>
      /// Its value 7 matches the colour index RtfFromString writes with \highlight.
      /// </summary>
      HighlightBackground = 7,
      Comment = 8,
      Max = 9,
    }
  }
}
