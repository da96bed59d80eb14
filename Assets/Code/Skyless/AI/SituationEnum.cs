// ReSharper disable InconsistentNaming
namespace Skyless.Assets.Code.Skyless.AI
{
	/// <summary>
	/// Four situations numbered 0 to 3; the trailing comma adds no member.
	/// </summary>
	public enum SituationEnum
	{
		DistanceFromOpponent, 
		FacingOpponent, 
		OpponentFacing,
		DistanceFromOtherActors,
	}
}
