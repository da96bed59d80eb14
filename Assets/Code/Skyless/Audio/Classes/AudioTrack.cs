/*
 * Serializable record of a clip with its priority, start delay and loop flag. The copy constructor
 * copies all four fields, and the new record refers to the same AudioClip.
 */
using UnityEngine;
namespace Skyless.Assets.Code.Skyless.Audio.Classes
{
  [System.Serializable]
  public class AudioTrack
  {
    public AudioClip Track;
    public int Priority;
    public float Delay;
    public bool Loops;

    public AudioTrack(AudioClip track, int pri, float delay, bool loops = false)
    {
      Track = track;
      Priority = pri;
      Delay = delay;
      Loops = loops;
    }

    public AudioTrack(AudioTrack cloneTrack)
    {
      Track = cloneTrack.Track;
      Priority = cloneTrack.Priority;
      Delay = cloneTrack.Delay;
      Loops = cloneTrack.Loops;
    }

    /// <summary>
    /// True when no clip is assigned, using Unity's null check on the clip.
    /// </summary>
    public bool IsNull => Track == null;
  }
}
