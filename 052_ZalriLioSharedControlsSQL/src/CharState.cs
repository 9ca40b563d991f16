using System.Windows.Forms;
using WordType = ZalriLio.Shared.Controls.SQL.SQLLexer.WordType;

internal partial class CharState
{
      private partial struct CharSlot
      {
          /// <summary>
          /// The character is fixed at construction; only the mode can change later.
          /// </summary>
          public CharSlot(char stringCharacter)
          {
              character = stringCharacter;
              // Every new slot starts in mode WordType.String whatever the character, so callers
              // change it afterwards through SetMode.
              mode = WordType.String;
          }
          public WordType GetMode()
          {
              return mode;
          }
          public void SetMode(WordType mode)
          {
              this.mode = mode;
          }
          public char GetCharacter()
          {
              return character;
          }
      }
}
