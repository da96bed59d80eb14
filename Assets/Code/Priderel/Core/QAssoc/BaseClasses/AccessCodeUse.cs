namespace Priderel.Core.QAssoc.BaseClasses
{
	/// <summary>
	/// A record of a character having used an access code.
	/// </summary>
	public class AccessCodeUse : Entity
	{
	}
}
