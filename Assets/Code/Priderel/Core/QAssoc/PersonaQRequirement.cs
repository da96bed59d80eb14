using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.QAssoc
{
	/// <summary>
	/// A persona's requirement: only a character who satisfies all of them may adopt the persona.
	/// </summary>
	public class PersonaQRequirement : BaseQRequirement
	{
	}
}
