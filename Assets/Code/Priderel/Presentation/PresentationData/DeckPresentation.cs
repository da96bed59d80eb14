/*
 * Copies a deck's display fields, including availability, draw size and card limit, into a plain
 * object; EventPresentation creates one when an event has a deck.
 */
using Priderel.Core;
using Priderel.Interfaces.Enums;

namespace Priderel.Presentation.PresentationData
{
    public class DeckPresentation : EntityPresentation
    {
        public DeckPresentation (Deck deck) : base(deck)
        {
            Name = deck.Name;
            ImageName = deck.ImageName;
            Ordering = deck.Ordering;
            Description = deck.Description;
            Availability = deck.Availability;
            DrawSize = deck.DrawSize;
            MaxCards = deck.MaxCards;
        }

        public string Name {get; set;}

        public string ImageName {get; set;}

        public int Ordering {get; set;}

        public string Description {get; set;}

        public Frequency Availability {get; set;}

        public int DrawSize {get; set;}

        public int MaxCards {get; set;}
    }
}
