/*
 * Second-chance outcome: ids of the second-chance quality and the challenged quality, a success
 * flag and the cost.
 */
namespace Priderel.Interfaces.ResultInterfaces
{
    public interface ISecondChanceResultMessage
    {
        int SecondChanceQId { get; set; }
        int ChallengedQId { get; set; }
        bool Succeeded { get; set; }
        int SecondChanceCost { get; set; }
    }
}
