/*
 * Forwards sound requests to SFXService.Instance, reading it at call time. When there is no
 * instance, each call plays nothing and returns null, so callers must check the returned
 * AudioSource or list before using it.
 */
using Skyless.Assets.Code.Skyless.Audio.ScriptableObjects;
using Skyless.Assets.Code.Skyless.Audio.Services;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Handlers
{
    public static class SoundEffectsHandler
    {
        public static SFXList SFXList
        {
            get { return SFXService.Instance == null ? null : SFXService.Instance.SFXList; }
        }

        public static AudioSource Play(SoundDefinition sound)
        {
            return SFXService.Instance == null ? null : SFXService.Instance.Play(sound);
        }

        public static AudioSource Play(AudioClip clip)
        {
            return SFXService.Instance == null ? null : SFXService.Instance.Play(clip);
        }

        public static AudioSource PlaySelectSfx(AudioClip clip)
        {
            return SFXService.Instance == null ? null : SFXService.Instance.PlaySelectSfx(clip);
        }
    }
}
