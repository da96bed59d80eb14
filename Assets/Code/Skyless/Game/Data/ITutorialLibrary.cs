/*
 * Filters tutorials from a list of ids into unseen ones and seen ones.
 */
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public interface ITutorialLibrary
    {
        List<Tutorial> ReturnUnseenTutorials(List<int> ids);
        List<Tutorial> ReturnSeenTutorials(List<int> ids);
    }
}
