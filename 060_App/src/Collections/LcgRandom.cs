/*
 * Generates pseudo-random values from a 48-bit linear congruential state. Next(bits) advances the
 * state and returns its top bits, and every other method builds its result from one or more of
 * those draws. State updates and the Gaussian cache are guarded by locking the instance, and
 * setting Seed resets both.
 */
using GraphLayout;
using System;
namespace Collections;
#nullable disable
internal class LcgRandom
{
  private const long Multiplier = 25214903917L;
  private bool hasNextGaussian;
  private long state;
  private double nextGaussian;

  public LcgRandom()
  {
    // Two instances made in the same millisecond still get different seeds when their hash codes
    // differ.
    this.Seed = UtilityHelpers.GetUnixTimeMilliseconds() + this.GetHashCode();
  }

  public LcgRandom(long seed) => this.Seed = seed;

  protected virtual int Next(int bits)
  {
    lock (this)
    {
      // The mask 2^48 - 1 keeps the state in 48 bits, and the shift returns its top bits, so
      // Next(32) can be negative once cast to int.
      this.state = this.state * Multiplier + 11L & 281474976710655L;
      return (int) ((ulong) this.state >> 48 - bits);
    }
  }

  public virtual bool NextBoolean() => this.Next(1) != 0;

  public virtual void NextBytes(sbyte[] bytes)
  {
    int value = 0;
    int index = 0;
    int remaining = 0;
    while (index < bytes.Length)
    {
      // One NextInt supplies four bytes, low byte first: remaining is set to 3 when a value is
      // drawn and counts down, so the fifth byte draws a new value.
      if (remaining == 0)
      {
        value = this.NextInt();
        remaining = 3;
      }
      else
        --remaining;
      bytes[index++] = (sbyte) value;
      value >>= 8;
    }
  }

  public virtual double NextDouble()
  {
    // Joins 26 and 27 random bits into a 53-bit integer and divides by 2^53, giving a value in [0,
    // 1).
    return (double) (((long) this.Next(26) << 27) + (long) this.Next(27)) / 9007199254740992.0;
  }

  public virtual float NextFloat() => (float) this.Next(24) / 16777216f;

  public virtual double NextGaussian()
  {
    lock (this)
    {
      // The polar method yields two normal values per accepted pair; the second is cached here and
      // returned by the next call.
      if (this.hasNextGaussian)
      {
        this.hasNextGaussian = false;
        return this.nextGaussian;
      }
      double v1;
      double v2;
      double s;
      do
      {
        v1 = 2.0 * this.NextDouble() - 1.0;
        v2 = 2.0 * this.NextDouble() - 1.0;
        s = v1 * v1 + v2 * v2;
      }
      while (s >= 1.0);
      double multiplier = Math.Sqrt(-2.0 * Math.Log(s) / s);
      this.nextGaussian = v2 * multiplier;
      this.hasNextGaussian = true;
      return v1 * multiplier;
    }
  }

  public virtual int NextInt() => this.Next(32);

  public virtual int NextInt(int bound)
  {
    if (bound > 0)
    {
      // For a power of two the top bits of a 31-bit draw are used; bound 8 gives the top 3 bits.
      if ((bound & -bound) == bound)
        return (int) ((long) bound * (long) this.Next(31) >> 31);
      int bits;
      int value;
      do
      {
        bits = this.Next(31);
        value = bits % bound;
      }
      while (bits - value + (bound - 1) < 0);
      return value;
    }
    throw new ArgumentException();
  }

  public virtual long NextLong()
  {
    return ((long) this.Next(32) << 32) + (long) this.Next(32);
  }

  public virtual long Seed
  {
    set
    {
      lock (this)
      {
        this.state = (value ^ Multiplier) & 281474976710655L;
        this.hasNextGaussian = false;
      }
    }
  }
}
