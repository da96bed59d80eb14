namespace Priderel.Core.Result
{
	/// <summary>
	/// The characters a player may invite to an act.
	/// </summary>
	public class ActInviteeSelectionViewData
	{
	}
}
