using System;

namespace Priderel.Interfaces.Enums
{
	/// <summary>
	/// SetToExactly is 0, so an unset effect type reads as SetToExactly.
	/// </summary>
	[Flags]
	public enum QualityEffectType
    {
        // NOTE: THESE NUMBERS SHOULD NOT BE CHANGED!!!
        SetToExactly = 0,
        ChangeBy = 1,
        Any = 2
    }
}
