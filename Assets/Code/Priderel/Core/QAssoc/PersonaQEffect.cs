using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.QAssoc
{
	/// <summary>
	/// An effect that a persona bestows on the character that adopts it.
	/// </summary>
	public class PersonaQEffect : BaseQEffect
	{
	}
}
