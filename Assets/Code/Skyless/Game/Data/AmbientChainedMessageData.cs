/*
 * A serializable pairing of a lead message with follow-up messages. ReturnMessageChain builds a
 * new list with the lead message first and the chained messages after it, in their stored order.
 */
using System;
using System.Collections.Generic;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Messages;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    [Serializable]
    public class AmbientChainedMessageData
    {
        public string Message;
        public List<string> ChainedMessages;
        
        public AmbientChainedMessageData(string message)
        {
            Message = message;
        }

        public List<string> ReturnMessageChain()
        {
            List<string> returnList = new List<string>{Message};

            // An empty chain gives a one-element list holding just the lead message.
            if (ChainedMessages.Count == 0)
            {
                return returnList;
            }
            
            ChainedMessages.ForEach(x => returnList.Add(x));

            return returnList;
        }
    }
}
