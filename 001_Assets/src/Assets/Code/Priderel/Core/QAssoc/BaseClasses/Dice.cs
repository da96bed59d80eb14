using System;

namespace Priderel.Core.QAssoc.BaseClasses
{
	/// <summary>
	/// The game's dice: [d: X] in quality expressions and the challenge rolls.
	/// </summary>
	public class Dice
	{
		private static readonly Dice _instance = new Dice();
		private readonly Random _random = new Random();

		public static Dice Instance
		{
			get { return _instance; }
		}

		/// <returns>A number from 1 to sides (0 for a die with no sides)</returns>
		public int RollDice(int sides)
		{
			if (sides < 1)
			{
				return 0;
			}

			lock (_random)
			{
				return _random.Next(1, sides + 1);
			}
		}
	}
}
