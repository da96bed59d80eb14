/*
 * Asset holding the music clips for the title, defeat, victory and character-creation screens,
 * plus five terror clips.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Audio.ScriptableObjects
{
    public class MusicTracks : ScriptableObject
    {
        public AudioClip Title;
        public AudioClip Defeat;
        public AudioClip Victory;
        public AudioClip CharacterCreation;
        
        [Header("Terror")]
        public AudioClip Terror1;
        public AudioClip Terror2, Terror3, Terror4, Terror5;
    }
}
