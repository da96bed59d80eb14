/*
 * Deals sometimes cards into a storylet hand, optionally from one deck or just one card, and
 * removes, uses, discards or places cards tied to events.
 */
namespace Priderel.Core.Provider
{
    public interface IStoryletDealer
    {
        void DrawSometimesCards(StoryletHand sh, int? deckId, bool drawOne);
        void DrawSometimesCards(StoryletHand sh);
        void DrawSometimesCard(StoryletHand sh);
        bool TryRemoveAndDiscardCard(StoryletHand hand, Event e);
        void CardUsed(StoryletHand hand, Event e);
        StoryletCard TryPutCardInHandAndRecordStoryletEntry(Event withRootEvent, StoryletHand sh);
        void DiscardAllSometimesCards(StoryletHand sh);
    }
}
