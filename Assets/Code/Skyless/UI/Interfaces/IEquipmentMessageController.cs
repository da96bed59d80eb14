/*
 * One message call with a title and body that hands a List of Slot to a callback; the same list
 * type is passed in.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IEquipmentMessageController : IController
    {
        void Basic(string title, string message, Action<List<Slot>> callBack, List<Slot> qualityList);
    }
}
