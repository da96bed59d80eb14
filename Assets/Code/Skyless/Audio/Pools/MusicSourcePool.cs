/*
 * Zenject memory pool of music AudioSources that keeps the base pool's default spawn and despawn
 * handling.
 */
using Skyless.Assets.Code.Skyless.Audio.Helpers;
using UnityEngine;
using Zenject;

// ReSharper disable once CheckNamespace

namespace Skyless.Assets.Code.Skyless.Audio.Pools
{
    public class MusicSourcePool : MonoMemoryPool<AudioSource>
    {
        
    }
}
