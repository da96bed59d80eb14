/*
 * Low is -1 and described as lowest; Normal is 0 and the default.
 */
using System.ComponentModel;

namespace Priderel.Interfaces.Enums
{
	public enum Urgency
    {
        [Description("lowest")]
        Low = -1,
        Normal = 0,
        High = 3,
        Must = 10
    }
}
