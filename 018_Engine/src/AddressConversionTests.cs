/*
 * Converts one address read from a 32-bit unsigned value into its other forms (32-bit integer,
 * IntPtr, string) and prints each. It then checks that offsetting by plus and minus 4096 moves the
 * address up and down when compared as unsigned 64-bit values.
 */
using ZalriLio.Memory.Engine;
#region Using Directives (2)

using System;

using NUnit.Framework;

#endregion Using Directives

[TestFixture]
public class AddressConversionTests
{
    #region External: Methods (1)

    [Test ( Description = "Basic conversion tests." )]
    [Category ( "Standard" )]
    public void ConversionTest ( )
    {
        // 3221225472 is 0xC0000000, which has the top bit set, so it is above the largest positive
        // 32-bit signed integer.
        MemoryAddress addr16 = MemoryAddress.FromUInt32 ( 3221225472 );
        int addr32 = addr16.ToInt32 ();
        IntPtr addr64 = addr16.ToIntPtr ();

        string addrStr = addr16.ToString ();
        Console.WriteLine ( "16-bits: {0}", addrStr );
        Console.WriteLine ( "32-bits: {0,10}, {0,10:X8}", addr32, addr32.ToString ( "X8" ) );
        Console.WriteLine ( "64-bits: {0,10}, {0,10:X8}", addr64, addr64.ToInt32 ().ToString ( "X8" ) );

        MemoryAddress addrHigh = addr16.Offset ( 4096 );
        // Comparing through ToUInt64 orders the addresses as unsigned numbers, so an address above
        // 0x7FFFFFFF still compares as larger.
        Assert.IsTrue ( MemoryAddress.ToUInt64 ( addrHigh ) > MemoryAddress.ToUInt64 ( addr16 ) );
        Console.WriteLine ( "Incremented +4096: {0}", addrHigh.ToString () );
        MemoryAddress addrLow = addr16.Offset ( -4096 );
        Assert.IsTrue ( MemoryAddress.ToUInt64 ( addrLow ) < MemoryAddress.ToUInt64 ( addr16 ) );
        Console.WriteLine ( "Decremented -4096: {0}", addrLow.ToString () );
    }
    #endregion External: Methods
}
