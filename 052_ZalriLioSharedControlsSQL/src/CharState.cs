using System.Windows.Forms;
using b = ZalriLio.Shared.Controls.SQL.SQLLexer.WordType;

internal partial class CharState
{
      private partial struct CharSlot
      {
          /// <summary>
          /// The character is fixed at construction; only the mode can change later.
          /// </summary>
          public CharSlot(char stringCharacter)
          {
              z = stringCharacter;
              // Every new slot starts in mode (b)2 whatever the character, so callers change it
              // afterwards through SetMode.
              aa = (b)2;
          }
          public b GetMode()
          {
              return aa;
          }
          public void SetMode(b mode)
          {
              aa = mode;
          }
          public char GetCharacter()
          {
              return z;
          }
      }
}
