using System;

namespace Priderel.Interfaces.Enums
{
	/// <summary>
	/// Min is 0, so an unset requirement type reads as Min.
	/// </summary>
	[Flags]
	public enum QualityRequirementType
    {
        // NOTE: THESE NUMBERS SHOULD NOT BE CHANGED!!!
        Min = 0,
        Max = 1,
        Difficulty = 2,
        Any = 3
    }
}
