/*
 * A plain holder that pairs a list of message strings with a flag saying whether their date is
 * hidden.
 */
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public class AmbientMessageData
    {
        public List<string> Messages;
        public bool HideDate;

        public AmbientMessageData(List<string> messages, bool hideDate)
        {
            Messages = messages;
            HideDate = hideDate;
        }
    }
}
