// Written for this build: the part of CharState that holds CharSlot's fields. The mode is the
// lexer's WordType: a slot made from a string character starts in mode WordType.String.
using WordType = ZalriLio.Shared.Controls.SQL.SQLLexer.WordType;

internal partial class CharState
{
      private partial struct CharSlot
      {
          private readonly char character;
          private WordType mode;
      }
}
