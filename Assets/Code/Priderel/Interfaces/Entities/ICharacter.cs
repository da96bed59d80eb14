/*
 * Gives a character an id, a read-only name and an optional settable gender.
 */
using Priderel.Interfaces.Enums;

namespace Priderel.Interfaces.Entities
{
	public interface ICharacter : IHasId
	{
		string Name { get; }
		Gender? Gender { get; set; }
	}
}
