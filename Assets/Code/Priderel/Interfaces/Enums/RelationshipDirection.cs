/*
 * Object, subject or no direction, numbered 0 to 2, as used by relationship-direction
 * requirements.
 */
namespace Priderel.Interfaces.Enums
{
	public enum RelationshipDirection
	{
		AsObject		= 0,
		AsSubject		= 1,
        NoDirection     = 2
	}
}
