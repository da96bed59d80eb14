/*
 * Maps an integer rank to a description, and checks it against the minimum ranks for hunting and
 * hiding.
 */
namespace Priderel.Core.Interfaces
{
    public interface IFightRankDescriptor
    {
        string DescriptionForRank(int rank);
        bool RankHighEnoughToHunt(int rank);
        int MinimumRankForHunting { get; }
        int MinimumRankForHiding { get; }
        bool RankHighEnoughToHide(int rank);
    }
}
