/*
 * Declares ActUrgency, and each member carries a lowercase Description attribute.
 */
using System.ComponentModel;

namespace Priderel.Interfaces.Enums
{
	public enum ActUrgency
	{
        [Description(@"normal")]
        Normal = 0,
        [Description(@"compelling")]
        Compelling = 1
	}
}
