using System.Collections.Generic;
using Candlelight.UI;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using UnityEngine;
using Platform.ByTag;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.Assertions;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.Data.Rewired;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Facades;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.TabContainers;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Timers;
using Skyless.Assets.Code.Skyless.UI.Presenters.GoalPanels;
using Skyless.Assets.Code.Skyless.UI.Presenters.Interstitial.Embeds;
using Skyless.Assets.Code.Skyless.UI.Presenters.Interstitial.Timers;
using Skyless.Assets.Code.Skyless.UI.Services.TitleScreen;
using Skyless.Assets.Code.Unity.Extensions.ByTag;
using Skyless.Assets.Code.Unity.Extensions.UI.Images;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Unity.Services.Audio;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities.Containers;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities.Tabs;
using Skyless.Game.Data.SkylessCharacter.Location;
using Platform.AssetManagement;
using Skyless.Assets.Code.Unity.Extensions.AssetBundles;
using UnityEngine.AssetBundles;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Alerts;
using Skyless.Assets.Code.Skyless.UI.Services;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.UI.Services.Audio;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Game.Data.SkylessCharacter.Qualities;
using Skyless.Assets.Code.Skyless.Utilities.TMPro;
using Candlelight.UI.Inks.StoryEvents.Rendering;
using TMPro;
using Skyless.Assets.Code.Unity.Extensions.TMPro;
using Skyless.Assets.Code.Skyless.UI.Services.Debug;
using Skyless.Assets.Code.Skyless.Data.Banks;
using Skyless.Assets.Code.Unity.Extensions.Audio;
using Skyless.Assets.Code.Skyless.UI.Services.PSE;
using Skyless.Assets.Code.Skyless.UI.Databinders;
using Skyless.Assets.Code.Skyless.Game.BranchingStorylets.Staging;
using Skyless.Game.BranchingStorylets.Outcomes.Data;
using Platform.Unity;
using Skyless.Assets.Code.Unity.Extensions.LifeCycle;
using Skyless.Assets.Code.Unity.Extensions.RewiredPlayer;
using Skyless.Assets.Code.Unity.Extensions.Tween;
using Skyless.Assets.Code.Skyless.UI.Environments;
using Skyless.Game.Data.SkylessCharacter.Achievements;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Breadcrumbs.Animations;
using Skyless.Assets.Code.Unity.Extensions.Assert;
using KaosTheory.GameState;
using Skyless.Assets.Code.Skyless.Data.Mappers;
using Platform.Exceptions;
using UnityEngine.UI;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Breadcrumbs;
using Skyless.Game.Data.PresentationData.Storylets.Presentations;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.InfoVideos;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IVerticalScrollViewPresenter : Interfaces.IPresenter
    {
        GameObject ContainerObject { get; }
        GameObject FooterObject { get; }
        void StorePanel(List<Skyless.UI.Presenters.TitleScreen.IMenuButtonPresenter> items);
        void ForceUpdateOfList();
    }
}
