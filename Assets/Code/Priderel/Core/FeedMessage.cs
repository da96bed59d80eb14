/*
 * Entity for a message in a user's feed. It may carry an invitation and a character, and it has
 * read and from-player flags. Two display helpers are built on it: the text with '@' symbols
 * removed, and a relative age such as "3 hours ago" measured against Clock.Instance.
 */
using System;
using Priderel.Core.Provider;

namespace Priderel.Core
{
	public class FeedMessage : Entity
	{
		public FeedMessage() {
			// Messages start unread.
			IsRead = false;
		}
		
		public virtual User User { get; set; }

		public virtual string Description { get; set; }

        public virtual DateTime At { get; set; }

        public virtual Invitation Invitation { get; set; }

        public virtual Character Character { get; set; }
        public virtual bool IsRead { get; set; }
        public virtual bool FromPlayer { get; set; }
        public virtual string MessageForLandingPage()
        {
            var removeFormattingSymbol = Description.Replace("@", string.Empty);
            return removeFormattingSymbol;
        }

        public virtual bool HasInvitation()
        {
            return Invitation != null;
        }

        public virtual bool HasActiveInvitation()
        {
            return Invitation != null && Invitation.State == InvitationState.Active;
        }

        /// <summary>
        /// Checks days, then hours, minutes and seconds, each first for more than one and then for
        /// exactly one. Math.Round rounds halves to even, so 36 hours gives "2 days ago" and 150
        /// minutes (2.5 hours) gives "2 hours ago".
        /// </summary>
        public virtual string Ago()
        {
            TimeSpan dateTimeDifferenceInMinutes = Clock.Instance.Now().Subtract(At);

            if (dateTimeDifferenceInMinutes.TotalDays > 1)
            {
                return Math.Round(dateTimeDifferenceInMinutes.TotalDays) + " days ago";
            }
            if (dateTimeDifferenceInMinutes.TotalDays == 1)
            {
                return Math.Round(dateTimeDifferenceInMinutes.TotalDays) + " day ago";
            }
            if (dateTimeDifferenceInMinutes.TotalHours > 1)
            {
                return Math.Round(dateTimeDifferenceInMinutes.TotalHours) + " hours ago";
            }
            if (dateTimeDifferenceInMinutes.TotalHours == 1)
            {
                return Math.Round(dateTimeDifferenceInMinutes.TotalHours) + " hour ago";
            }
            if (dateTimeDifferenceInMinutes.TotalMinutes > 1)
            {
                return Math.Round(dateTimeDifferenceInMinutes.TotalMinutes) + " minutes ago";
            }

            if (dateTimeDifferenceInMinutes.TotalMinutes == 1)
            {
                return Math.Round(dateTimeDifferenceInMinutes.TotalMinutes) + " minute ago";
            }
            if (dateTimeDifferenceInMinutes.TotalSeconds > 1)
            {
                return Math.Round(dateTimeDifferenceInMinutes.TotalSeconds) + " seconds ago";
            }
            if (dateTimeDifferenceInMinutes.TotalSeconds == 1)
            {
                return Math.Round(dateTimeDifferenceInMinutes.TotalSeconds) + " second ago"; 
            }

            // Reached for gaps of one second or less, and for a time in the future, whose negative
            // gap passes none of the checks.
            return "just now";
        }
    }
}
