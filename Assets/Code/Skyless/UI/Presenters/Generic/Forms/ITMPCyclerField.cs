/*
 * TextMeshPro cycler field with the same Init, UpdateValueIndex, SetIndexByValue and ReturnTitle
 * as ICyclerField. It adds GetIndex to read the index back and MapVerticalNavigation to link with
 * another field.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Assertions;
using UniRx;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Data;
using Button = UnityEngine.UI.Button;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.Utilities;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms
{
    public interface ITMPCyclerField : Interfaces.IPresenter
    {
        /// <summary>
        /// changeCallback defaults to null, so a caller may omit it and the implementation then
        /// receives no callback.
        /// </summary>
        void Init(string label, string[] values, int currentIndex, UnityAction<int> changeCallback = null);
        void UpdateValueIndex(int newIndex);
        void SetIndexByValue(string value);
        string ReturnTitle();
        Button RightSelectedObject { get;}
        Button LeftSelectedObject {get;}
        /// <summary>
        /// Takes the neighbouring field above as another ITMPCyclerField. A column of fields is
        /// linked by calling this on each field with its upper one.
        /// </summary>
        void MapVerticalNavigation(ITMPCyclerField upper);
        int GetIndex();
    }
}
