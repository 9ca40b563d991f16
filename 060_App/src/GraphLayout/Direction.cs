/*
 * Models the four compass directions and a None value as shared instances, each carrying an index:
 * 0 Up, 1 Right, 2 Down, 3 Left, and 1000 for None. The factory methods map integers, angle values
 * in units of one index step, and one-character symbols onto these shared instances. That is why
 * the rest of the code can compare directions with ==, which here is reference equality. Rotation
 * and opposite arithmetic wrap indices modulo 4 and leave None unchanged, and None prints as '+'.
 */
using System;

namespace GraphLayout
{
	internal class Direction
	{
		public static readonly Direction Up;

		public static readonly Direction Right;

		public static readonly Direction Down;

		public static readonly Direction Left;

		public static readonly Direction None;

		private static readonly string[] Names;

		private static readonly char[] Symbols;

		private int index;

		private static double angleEpsilon;

		/// <summary>
		/// Brings any value other than the None sentinel 1000 into 0..3 by repeatedly adding or
		/// subtracting 4, so -1 becomes 3 and 6 becomes 2.
		/// </summary>
		internal Direction(int value)
		{
			if (value != 1000)
			{
				while (value < 0)
				{
					value += 4;
				}
				while (value > 3)
				{
					value -= 4;
				}
			}
			this.index = value;
		}

		/// <summary>
		/// Adds a small epsilon before flooring so that values just under a whole number count as
		/// that number: 0.99995 floors as 1.00005 to 1, giving Right. The result is then wrapped
		/// like any other index.
		/// </summary>
		public static Direction FromAngle(double angle)
		{
			int value = (int)Math.Floor(angle + Direction.angleEpsilon);
			return Direction.FromIndex(value);
		}

		/// <summary>
		/// Returns one of the five static instances rather than a new object, which is what the ==
		/// checks elsewhere rely on; FromIndex(5) wraps to 1 and returns Right.
		/// </summary>
		public static Direction FromIndex(int value)
		{
			if (value != 1000)
			{
				while (value < 0)
				{
					value += 4;
				}
				while (value > 3)
				{
					value -= 4;
				}
			}
			switch (value)
			{
				case 1000:
					{
						return Direction.None;
					}
				case 0:
					{
						return Direction.Up;
					}
				case 1:
					{
						return Direction.Right;
					}
				case 2:
					{
						return Direction.Down;
					}
				case 3:
					{
						return Direction.Left;
					}
			}
			throw new Exception("Invalid number in direction construction: " + value);
		}

		public static Direction FromChar(char symbol)
		{
			int value;
			// '_' maps to Down and '+' to None; any character outside the five listed throws.
			switch (symbol)
			{
				case '^':
					{
						value = 0;
						break;
					}
				case '_':
					{
						value = 2;
						break;
					}
				case '<':
					{
						value = 3;
						break;
					}
				case '>':
					{
						value = 1;
						break;
					}
				case '+':
					{
						value = 1000;
						break;
					}
				default:
					{
						throw new Exception("Direction Constructor: Invalid character: " + symbol);
					}
			}
			return Direction.FromIndex(value);
		}

		public virtual Direction Clockwise()
		{
			// None has no rotation, so its 1000 index maps back to None itself.
			if (this == Direction.None)
			{
				return Direction.FromIndex(this.index);
			}
			int next = this.index + 1;
			if (next > 3)
			{
				next = 0;
			}
			return Direction.FromIndex(next);
		}

		/// <summary>
		/// Applies Clockwise steps times; zero or negative steps return this unchanged.
		/// </summary>
		public virtual Direction Rotate(int steps)
		{
			if (this == Direction.None)
			{
				return Direction.FromIndex(this.index);
			}
			Direction result = this;
			for (int i = 0; i < steps; i++)
			{
				result = result.Clockwise();
			}
			return result;
		}

		public virtual Direction CounterClockwise()
		{
			if (this == Direction.None)
			{
				return Direction.FromIndex(this.index);
			}
			int previous = this.index - 1;
			if (previous < 0)
			{
				previous = 3;
			}
			return Direction.FromIndex(previous);
		}

		/// <summary>
		/// Counterpart of Rotate using CounterClockwise; zero or negative steps return this
		/// unchanged.
		/// </summary>
		public virtual Direction RotateBack(int steps)
		{
			if (this == Direction.None)
			{
				return Direction.FromIndex(this.index);
			}
			Direction result = this;
			for (int i = 0; i < steps; i++)
			{
				result = result.CounterClockwise();
			}
			return result;
		}

		public virtual Direction Opposite()
		{
			if (this == Direction.None)
			{
				return Direction.None;
			}
			int opposite = this.index + 2;
			if (opposite > 3)
			{
				opposite -= 4;
			}
			return Direction.FromIndex(opposite);
		}

		public virtual bool IsHorizontal()
		{
			int value = this.Index();
			return value == 1 || value == 3;
		}

		public virtual bool IsVertical()
		{
			int value = this.Index();
			return value == 0 || value == 2;
		}

		/// <summary>
		/// Returns false whenever either side is None, including None compared with None.
		/// </summary>
		public virtual bool IsSameAs(Direction other)
		{
			return this != Direction.None && other != Direction.None && this.index == other.Index();
		}

		public virtual int Index()
		{
			return this.index;
		}

		public virtual int Value()
		{
			return this.index;
		}

		public virtual char Symbol()
		{
			if (this == Direction.None)
			{
				return '+';
			}
			return Direction.Symbols[this.index];
		}

		public override string ToString()
		{
			if (this == Direction.None)
			{
				return "+";
			}
			return Direction.Names[this.index];
		}

		/// <summary>
		/// Counts clockwise steps from this direction to other as the index difference, adding 4
		/// when negative: Left to Up is 0 - 3 = -3, giving 1. A difference of 0 yields 2.
		/// </summary>
		internal virtual int TurnsTo(Direction other)
		{
			int turns = other.index - this.index;
			if (turns != 4)
			{
				if (turns != 0)
				{
					if (turns < 0)
					{
						turns += 4;
					}
				}
				else
				{
					turns = 2;
				}
			}
			else
			{
				turns = 2;
			}
			return turns;
		}

		/// <summary>
		/// The instances are created here before the name tables, but the instance constructor does
		/// not read those tables, so the order does not matter to it.
		/// </summary>
		static Direction()
		{
			Direction.Up = new Direction(0);
			Direction.Right = new Direction(1);
			Direction.Down = new Direction(2);
			Direction.Left = new Direction(3);
			Direction.None = new Direction(1000);
			Direction.Names = new string[]
			{
				"^",
				">",
				"_",
				"<"
			};
			Direction.Symbols = new char[]
			{
				'^',
				'>',
				'_',
				'<'
			};
			Direction.angleEpsilon = 0.0001;
		}
	}
}
