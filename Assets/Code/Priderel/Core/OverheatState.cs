namespace Priderel.Core
{
	public enum OverheatState
	{
		Normal = 0,
		// the code names the resting state both ways
		Nominal = Normal,
		Overheat = 1,
		Recover = 2
	}
}
