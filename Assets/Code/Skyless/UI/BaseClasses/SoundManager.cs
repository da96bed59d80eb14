/*
 * A static pass-through that lets presenters reach the effects list and play sounds without
 * holding the handler; each member forwards its call and returns the handler's result unchanged.
 */
using Skyless.Assets.Code.Skyless.Audio.ScriptableObjects;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.BaseClasses
{
    // The presenters' name for the sound effects handler.
    public static class SoundManager
    {
        public static SFXList SFXList
        {
            get { return SoundEffectsHandler.SFXList; }
        }

        public static AudioSource Play(SoundDefinition sound)
        {
            return SoundEffectsHandler.Play(sound);
        }

        public static AudioSource PlaySelectSfx(AudioClip clip)
        {
            return SoundEffectsHandler.PlaySelectSfx(clip);
        }
    }
}
