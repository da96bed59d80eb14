using Priderel.Core;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.Enums;

namespace Priderel.Presentation.Formatters
{
    /// <summary>
    /// The IStoryFormatter members that BaseStoryFormatter.cs lacks.
    /// </summary>
    public abstract partial class BaseStoryFormatter
    {
        /// <summary>Skyless has no Exceptional Friendship</summary>
        public virtual Quality ExceptionalFriendshipQuality
        {
            get { return null; }
        }

        /// <returns>Whether the possession can be equipped (whether it is, only the character knows: see PossessionPresentation)</returns>
        public virtual EquipmentStatus GetEquipmentStatus(BaseQPossession qPossession)
        {
            // Decided only by the quality's IsEquippable flag, never Equipped.
            return qPossession.AssociatedQuality.IsEquippable ? EquipmentStatus.Equippable : EquipmentStatus.Unequippable;
        }

        public IResultPresentation GetLivingStoryResult(ILivingStoryMessage changeMessage)
        {
            // Only a message that is also an ICoreMessage carries subscription text. Any other
            // message leaves SubscriptionMessage null.
            var coreMessage = changeMessage as ICoreMessage;
            var livingStory = new LivingStory
            {
                Id = changeMessage.LivingStoryId,
                SubscriptionMessage = coreMessage == null ? null : coreMessage.Message
            };
            return new Priderel.Presentation.PresentationData.ResultMessages.LivingStoryResultPresentation(livingStory, this);
        }
    }
}
