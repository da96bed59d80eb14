/*
 * Buffers ICoreMessage items and hands them back either raw or as presentations built by a
 * caller-supplied IResultFormatter.
 */
using System.Collections.Generic;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Interfaces.ResultInterfaces;

namespace Skyless.Assets.Code.Priderel.Core.Interfaces {
    public interface IMessageDisplayFetch {
        void AddMessage(ICoreMessage message);
        IList<ICoreMessage> GetMessagesAsList();
        IList<IResultPresentation> GetMessagesAsPresentations(IResultFormatter formatter);
        void ClearMessages();
        /// <summary>
        /// The Flush methods return IEnumerable, while the Get methods return IList, so a caller
        /// that needs indexing or Count must use a Get method.
        /// </summary>
        IEnumerable<ICoreMessage> FlushMessagesAsList();
        IEnumerable<IResultPresentation> FlushMessagesAsPresentations(IResultFormatter formatter);
        IEnumerable<IResultPresentation> FlushChallengeMessagesAsPresentations(IResultFormatter formatter);
    }
}
