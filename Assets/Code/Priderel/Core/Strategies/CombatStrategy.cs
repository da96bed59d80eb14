namespace Priderel.Core.Strategies
{
	/// <summary>
	/// The way a character has chosen to fight.
	/// </summary>
	public class CombatStrategy : Entity
	{
	}
}
