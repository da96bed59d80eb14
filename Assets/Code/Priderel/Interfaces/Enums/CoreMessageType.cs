/*
 * Tags kinds of core message with implicit values, from Default at 0 up to AvatarChangeMessage at
 * 8.
 */
namespace Priderel.Interfaces.Enums
{
	public enum CoreMessageType
	{
		Default,
		QualityChange,
		DifficultyResult,
		SecondChanceResult,
		AreaChange,
		ActionCountChange,
        LivingStoryChange,
        FatePointChange,
        AvatarChangeMessage
	}
}
