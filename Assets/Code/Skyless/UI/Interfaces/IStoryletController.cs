/*
 * Storylet panel controller: clearing the panel and switching its content, initialisation, the
 * notifier presenter and its count, opening storylets by id including officer and discovery must
 * events, ending a storylet, checks, and index switching.
 */
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using UnityEngine;
using System;
using JetBrains.Annotations;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IStoryletController : IController
    {
        INotifierPresenter StoryletNotification { get; }

        /// <summary>
        /// keepSecondary appears here and on SwitchContent, so both can leave the secondary panel
        /// in place.
        /// </summary>
        void ClearPanel(bool keepSecondary);
        /// <summary>
        /// Besides the content Action, this takes instant and keepSecondary flags; endAction is
        /// optional and defaults to null.
        /// </summary>
        void SwitchContent(Action contentGeneration, bool instant, bool keepSecondary, Action endAction = null);
        void InitController();
        void CheckForStartingEvent();
        void TriggeredPanelOpen();
        void StoreIndexButton(GameObject indexButton);
        void AvailableStorylets();
        void GoToIn(int storyletId);
        void DisposePresenter();
        void ForceFirstSelected();
        void InStorylets();
        void OpenOfficerStorylet(int id);
        void EndStorylet();
        void StoryletCheck();
        void GoToDiscoveryMustEvent(int storyletId);
        void UpdateStoryletNotifierNumber();
        void ProcessIndexSwitching();
    }
}
