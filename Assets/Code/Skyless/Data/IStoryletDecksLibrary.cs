/*
 * Gives deck periods, and a float time looked up by integer id.
 */
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Data
{
    public interface IStoryletDecksLibrary
    {
        List<DeckPeriod> GetDeckPeriods();
        float GetTime(int id);
    }

}
