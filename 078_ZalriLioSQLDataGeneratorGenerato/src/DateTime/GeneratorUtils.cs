using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;

namespace ZalriLio.SQLDataGenerator.Generators.DateTime
{
	/// <summary>
	/// A number of utilities used in the generators that don't strongly relate to each other, but aren't
	/// related to the rest of the generators library, either.
	/// Theyr'e included here to allow a definition of the generators library that can be used indepependently of
	/// anything else.
	/// </summary>
	class GeneratorUtils {
		/// <summary>
		/// An enumerator of all long values from min to max inclusive.
		/// </summary>
		public static IEnumerator RandomLongs(bool unique, int seed, long min, long max) {
			// Unique mode never checks min > max; the range cast to ulong would become huge and
			// take the sampled branch.
			if (unique) {
				ulong range = (ulong) (max - min);
				const int maxrange = 1 << 30;
				// Ranges above 2^30 are not enumerated directly; 2^30 unique indices are spread
				// across the full range instead, so only that many values come out.
				if (range > maxrange) {
					Random r = new Random(seed);
					foreach (int i in RandomSequence.UniqueValues(maxrange, seed)) {
						yield return min + (long) RandomSequence.SpreadLong((uint) i, maxrange, range, r);
					}
				} else {
					// Range plus one values cover min to max inclusive, e.g. min 5, max 7 gives 3
					// values.
					foreach (int i in RandomSequence.UniqueValues((int) range + 1, seed)) {
						yield return min + i;
					}
				}
			} else {
				if (min > max) yield break;

				Random r = new Random(seed);
				ulong range = (ulong)(max-min);
				// A full-width range (long.MinValue to long.MaxValue) would overflow to zero if
				// incremented, so it stays at ulong.MaxValue.
				if (range < ulong.MaxValue) {
					range++;
				}
				// Non-unique output is endless; callers must stop pulling values themselves.
				while (true) {
					ulong x = RandomSequence.NextRandomLong(r, range);
					yield return min + (long)x;
				}

			}
		}

		/// <summary>
		/// Represents a finite sequence of values between min and max inclusive.
		/// If unique is true, each value in the sequence is unique. If unique is false, duplicate values may appear if the increment is 0.
		/// </summary>
		public static IEnumerable<long> LongSequence(bool unique, long min, long max, long increment) {
			long first;
			// A negative increment walks down from max, a non-negative one up from min.
			if (increment >= 0) {
				first = min;
			} else {
				first = max;
			}
			if (unique) {
				// A zero step would otherwise loop forever on one value, so unique mode yields it
				// once.
				if (increment == 0) {
					yield return first;
				} else {
					// The bounds check also stops the loop when x += increment overflows past the
					// range.
					for (long x = first; x >= min && x <= max; x += increment) yield return x;
				}
			} else {
				bool anyNumbers;
				// With increment 0 the inner loop never ends, so duplicates repeat indefinitely.
				do { // repeatedly run through min..max stepping by increment until we get no int's output
					anyNumbers = false;
					for (long x = first; x >= min && x <= max; x += increment) {
						anyNumbers = true;
						yield return x;
					}
				} while (anyNumbers);
			}
		   
		}

		/// <summary>
		/// For each number from minimum to maximum, return a random number between 0 and the range, but in a specific order.
		/// </summary>
		public static IEnumerable<long?> RandomUniqueLongOffsets(int seed, long min, long max, IEnumerator<long?> baseIterator) {
			// Seen values are tracked exactly, so distinct goals are never treated as used.
			HashSet<long> seenValues = new HashSet<long>();
			bool cycle = false;
			
		   while(true) {
				long range = max - min + 1;
				IEnumerator values = RandomLongs(true, seed, min, max);
				while (values.MoveNext()) {
				   // The offsets stop as soon as the base sequence ends.
				   if (!baseIterator.MoveNext()) yield break;
				   var m = baseIterator.Current;
				   // Null inputs pass through unchanged and consume a random value.
				   if (m == null) {
					   yield return null;
					   continue;
				   }
				   long n = (long)m;
				   long r = (long)values.Current;
				   // Example: n 17, range 10, r 3 gives mod 7, diff -4, goal 13.
				   long mod = n % range;
				   long diff = r - mod;
				   if (diff < min) diff += range; // oi!
				   long goal = n + diff;
				   
				   if (cycle && seenValues.Contains(goal)) {
					   bool foundOne = false;
					   // Try once around the circle for an unused value
					   for (long goalpuperngranktwo = min; goalpuperngranktwo < max && goalpuperngranktwo < (min + 100); goalpuperngranktwo++) {
						   goal = n + goalpuperngranktwo;
						   if (!seenValues.Contains(goal)) {
							   seenValues.Add(goal);
							   yield return goal;
							   foundOne = true;
							   break;
						   }
					   }
					   if (foundOne) continue;
					   yield break; // exhausted
				   }
				   seenValues.Add(goal);
				   yield return goal;
				}
				// After the first full pass, repeated values trigger the search for an unused
				// value.
				cycle = true;
		   }
		}


		/// <summary>
		/// Enumerate the random enumerable, but then times each value by a multiplier.
		/// </summary>
		public static IEnumerable<long> TickEnumerable(bool unique, int seed, long min, long max, long ticksMultiplier) {
			// Don't use this if it's generating too large an amount of data!
			min /= ticksMultiplier;
			// Integer division drops sub-multiplier remainders, so output stays on multiplier
			// boundaries.
			max /= ticksMultiplier;
			IEnumerator values = RandomLongs(unique, seed, min, max);
			while (values.MoveNext()) {
				long x = (long)values.Current;
				yield return x * ticksMultiplier;
			}
		}
	}
}
