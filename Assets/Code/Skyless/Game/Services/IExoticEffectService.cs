/*
 * Exotic effects: Init, processing an Event into a CoreResultInfo or an effect string against a
 * storylet controller. There are getters for game-end action and text, a return action and an
 * instant effect.
 */
using Priderel.Core;
using Priderel.Core.Result;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using System;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IExoticEffectService
    {
        void Init();
        CoreResultInfo ProcessExoticEffects(Event theEvent);
        void ProcessExoticEffectsString(string exoticEffect, IStoryletController storyletController);
        Action ReturnGameEndEffect();
        Action ReturnReturnAction();
        string ReturnGameEndText();
        Action ReturnInsantEffect();
    }
}
