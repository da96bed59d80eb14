/*
 * Outcome of a difficulty check: quality and difficulty levels, a success flag and a recent
 * second-chance flag.
 */
namespace Priderel.Interfaces.ResultInterfaces
{
    public interface IDifficultyResultMessage
    {
        int QAssocId { get; set; }
        int QualityLevel { get; set; }
        int DifficultyLevel { get; set; }
        bool Succeeded { get; set; }
        bool RecentlyHadSecondChance { get; set; }
    }
}
