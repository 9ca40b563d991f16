// ReSharper disable InconsistentNaming
// ReSharper disable AssignNullToNotNullAttribute
// ReSharper disable FunctionComplexityOverflow
// ReSharper disable NonLocalizedString
// ReSharper disable StringIndexOfIsCultureSpecific.1
// ReSharper disable UnusedParameter.Local
// ReSharper disable UseIndexedProperty
#pragma warning disable 1591

// ReSharper disable once CheckNamespace
internal class SupportClass
{
    /// <summary>
    /// Performs an unsigned bitwise right shift with the specified number
    /// </summary>
    /// <param name="number">Number to operate on</param>
    /// <param name="bits">Ammount of bits to shift</param>
    /// <returns>The resulting number from the shift operation</returns>
    public static int URShift(int number, int bits)
    {
        // Non-negative values shift the same way signed or unsigned.
        if (number >= 0)
            return number >> bits;
        // The shift count of ~bits is masked to 31-bits, so this adds 2^(32-bits) to put back the
        // sign-fill bits as zeros. For example, -8 shifted by 1 gives -4 + 2^31, which wraps to
        // 0x7FFFFFFC.
        return (number >> bits) + (2 << ~bits);
    }

    /// <summary>
    /// Performs an unsigned bitwise right shift with the specified number
    /// </summary>
    /// <param name="number">Number to operate on</param>
    /// <param name="bits">Ammount of bits to shift</param>
    /// <returns>The resulting number from the shift operation</returns>
    public static long URShift(long number, int bits)
    {
        if (number >= 0)
            return number >> bits;
        // Same as the int version with a 64-bit mask: 2L << (63-bits) adds 2^(64-bits) to clear
        // the sign-fill.
        return (number >> bits) + (2L << ~bits);
    }
}
