/*
 * Tooltip with a fixed message and the default "[?]" inner text.
 */
namespace Priderel.Core.Help
{
	public class ChallengeHelpTooltip : HelpTooltip
	{
		public ChallengeHelpTooltip() : base("The higher the Quality, the higher the chance of success.")
		{}
	}
}
