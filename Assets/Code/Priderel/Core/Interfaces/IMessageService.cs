/*
 * Queues or sends messages for users and characters through several routes: general parameters,
 * email, a single social message, news feeds, invitations, mentions and short messages. The queue
 * and transmit methods return a bool, and the two invitation and feed methods return the
 * FeedMessage they produce. Mention returns nothing.
 */
using Priderel.Core.Provider;

namespace Priderel.Core.Interfaces
{
    public interface IMessageService
    {
        bool QueueMessage(MessageParameters messageParameters);
        bool QueueEmailMessage(User user, string messageString, MessagePurpose messagePurpose, string subject, string imageName, World world);
        bool QueueSingleSocialMessage(SocialMessage socialMessage);
        FeedMessage SendNewsFeedMessage(Character character, string messageString, Invitation invitation);
        FeedMessage SendMessageWithInvitation(Character character, Invitation invitation, string userMessage);
        void Mention(User user, string message, ExternalAssociate recipient);
        bool TransmitShortMessage(User user, string messageString, MessagePurpose messagePurpose);
    }
}
