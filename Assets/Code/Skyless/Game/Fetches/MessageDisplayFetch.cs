/*
 * Buffers core messages in a lazily created list and hands them out either as the messages
 * themselves or as presentations built by a caller-supplied formatter. The Get methods leave the
 * buffer intact, while the Flush methods copy or convert first and then clear. The challenge flush
 * removes only the difficulty-roll success and failure messages and leaves every other message
 * queued.
 */
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using Priderel.Interfaces.PresentationInterfaces;
using Skyless.Assets.Code.Priderel.Core.Interfaces;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Core;
using Priderel.Core.Result.DifficultyMessages;

namespace Skyless.Assets.Code.Skyless.Game.Fetches
{
    // This class collects messages in order and hands them out
    // whenever the player is ready to receive them.
    public class MessageDisplayFetch : IMessageDisplayFetch
    {
        private IList<ICoreMessage> _messages;

        /// <summary>
        /// Creating the list on first access lets every member use it without a null check.
        /// </summary>
        private IList<ICoreMessage> messages
        {
            get
            {
                if (_messages == null)
                {
                    _messages = new List<ICoreMessage>();
                }

                return _messages;
            }
        }

        public void AddMessage(ICoreMessage message)
        {
            // Null messages are dropped, so later GetPresentation calls never run on a null entry.
            if (message != null)
            {
                messages.Add(message);
            }
        }

        public IList<ICoreMessage> GetMessagesAsList()
        {
            // This hands out the live list rather than a copy, so changes the caller makes alter
            // the buffer.
            return messages;
        }

        public IList<IResultPresentation> GetMessagesAsPresentations(IResultFormatter formatter)
        {
            return messages.Select(x => x.GetPresentation(formatter)).ToList();
        }

        public IEnumerable<ICoreMessage> FlushMessagesAsList()
        {
            // The messages are copied into a new list before clearing, because returning the
            // buffer itself would hand back a list that is emptied on the next line.
            var retVal = new List<ICoreMessage> { };
            retVal.AddRange(messages);
            messages.Clear();

            return retVal;
        }

        public IEnumerable<IResultPresentation> FlushMessagesAsPresentations(IResultFormatter formatter)
        {
            // ToList runs the conversion now; a deferred Select would enumerate only after the
            // Clear below and yield nothing.
            var retVal = messages.Select(m => m.GetPresentation(formatter)).ToList();
            
            messages.Clear();
            
            return retVal;

        }

        public IEnumerable<IResultPresentation> FlushChallengeMessagesAsPresentations(IResultFormatter formatter)
        {
            // The type test is exact, so subclasses of the two roll messages are not picked up;
            // ToList materialises the matches so removing them below does not change a collection
            // being enumerated.
            var destinyMessages = messages.Where(m =>
                m.GetType() == typeof(DifficultyRollSuccessMessage) ||
                m.GetType() == typeof(DifficultyRollFailureMessage)
            ).ToList();

            foreach (var message in destinyMessages)
            {
                messages.Remove(message);
            }

            // The lazy Select runs over the detached copy, so a later clear of the buffer cannot
            // empty it; the formatter runs when the caller enumerates.
            return destinyMessages.Select(x => x.GetPresentation(formatter));
        }

        public void ClearMessages()
        {
            messages.Clear();
        }
    }
}
