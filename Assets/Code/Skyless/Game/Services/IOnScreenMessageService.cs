/*
 * Display takes message lines, an optional date-suppression flag and an optional AudioClip
 * override, and returns a TransientMessage.
 */
using UnityEngine;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IOnScreenMessageService
    {
        void Init();
        TransientMessage Display(List<string> message, bool supressDate = false, AudioClip sfxOverride = null);
    }
}
