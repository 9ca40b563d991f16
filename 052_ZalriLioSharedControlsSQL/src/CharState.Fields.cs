// Written for this build: the part of CharState that holds CharSlot's fields, and the mode type
// CharSlot takes (an internal enum of this assembly whose name and members were not kept; only
// its numeric values are used, so none are named here).

internal enum b
{
}

internal partial class CharState
{
      private partial struct CharSlot
      {
          private readonly char z;
          private b aa;
      }
}
