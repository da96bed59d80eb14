/*
 * Serializable sound entry: clip variants, a dB level from -96 to 0, and a loop flag.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundDefinition
{
    [Space]
    public AudioClip[] audioClips;
    [Range(-96, 0)]
    public float dBVolume = 0f;
    public bool loops = false;
}
