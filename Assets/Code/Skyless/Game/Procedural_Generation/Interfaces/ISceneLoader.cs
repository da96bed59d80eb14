/*
 * Loads a list of SceneLoadingModel entries, passing a float to the callback, and lets callers
 * poll IsLoading.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces
{
    public interface ISceneLoader
    {
        void LoadSceneCollection(List<SceneLoadingModel> scenesToLoad, Action<float> callbackAction);
        bool IsLoading();
    }
}
