// Written for this build: the part of CharState that holds CharSlot's fields. The mode type b is
// the lexer's WordType: a slot made from a string character starts in mode 2, WordType.String.
using b = ZalriLio.Shared.Controls.SQL.SQLLexer.WordType;

internal partial class CharState
{
      private partial struct CharSlot
      {
          private readonly char z;
          private b aa;
      }
}
