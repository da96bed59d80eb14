/*
 * Numbers the sign-in methods 0 to 4, with Unknown last at 4.
 */
namespace Priderel.Interfaces.Enums
{
	public enum AuthMethod
	{
		Email			= 0,
		Facebook		= 1,
		Google			= 2,
		Twitter			= 3,
		Unknown			= 4
	}
}
