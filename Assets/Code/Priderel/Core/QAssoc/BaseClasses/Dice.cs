using System;

namespace Priderel.Core.QAssoc.BaseClasses
{
	/// <summary>
	/// The game's dice: [d: X] in quality expressions and the challenge rolls.
	/// </summary>
	public class Dice
	{
		private static Dice _instance = new Dice(new Random());
		private readonly Random _random;

		public Dice(Random random)
		{
			_random = random;
		}

		/// <summary>The dice rolled everywhere; replaced by dice from a seeded Random to make the rolls repeat</summary>
		public static Dice Instance
		{
			get { return _instance; }
			set { _instance = value; }
		}

		/// <returns>A number from 1 to sides (0 for a die with no sides)</returns>
		public int RollDice(int sides)
		{
			if (sides < 1)
			{
				return 0;
			}

			// Random isn't thread-safe, so rolls lock on it; one Dice, Instance included, can
			// serve several threads.
			lock (_random)
			{
				// Next's upper bound is exclusive, hence sides + 1: sides 6 yields 1 to 6.
				return _random.Next(1, sides + 1);
			}
		}
	}
}
