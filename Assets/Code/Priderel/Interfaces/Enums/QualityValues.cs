/*
 * Declares EventCategory with explicit values 0 to 10. Seasonal, Gold and ItemUse carry
 * Description attributes, and the one for ItemUse reads Item Use, with a space.
 */
using System.ComponentModel;

namespace Priderel.Interfaces.Enums
{
	public enum EventCategory
    {
        Unspecialised   = 0,
        QuesticleStart  = 1,
        QuesticleStep   = 2,
        QuesticleEnd    = 3,
        Ambition        = 4,
        Episodic        = 5,
        [Description(@"Seasonal")]
        Seasonal        = 6,
        Travel          = 7,
        [Description(@"Gold")]
        Gold            = 8,
        Sinister        = 9,
        [Description(@"Item Use")]
        ItemUse         = 10
    }
}
