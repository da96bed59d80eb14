using System;

namespace Priderel.Core.Provider
{
	/// <summary>The game's one source of the current time</summary>
	public class Clock
	{
		private static readonly Clock _instance = new Clock();

		public static Clock Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Returns local time from DateTime.Now, not UTC; callers share one clock through Instance.
		/// </summary>
		public DateTime Now()
		{
			return DateTime.Now;
		}
	}
}
