/*
 * Static audio utilities built on Unity's AudioSource and AudioMixer. They convert between linear
 * gain and decibels, copy settings from one AudioSource to another, and route a source into a
 * mixer group. The mixer comes from the SFXService singleton.
 */
using UnityEngine;

using Skyless.Assets.Code.Skyless.Audio.Services;

namespace Skyless.Assets.Code.Skyless.Audio.Helpers
{
  /// <summary>
  /// Helper functions for audio manipulations and conversions
  /// </summary>
  public static class AudioHelper
  {
    /// <summary>
    /// Both conversions divide or multiply by this value, so they stay exact inverses of each
    /// other.
    /// </summary>
    public const float SMOOTHSTEP = 30f;
    public const float POWERNUMBER = 10f;
    /// <summary>
    /// Returned for a linear input of zero, where the logarithm has no finite value.
    /// </summary>
    public const float MINATTEN = -144f;
    

    /// <summary>
    /// Linear to decibel conversion
    /// </summary>
    /// <param name="linear">Linear value to be converted</param>
    public static float LinearToDecibel(float linear)
    {
      // Example: linear 0.1 gives 30 * -1 = -30 dB.
      float dB;

      if (linear != 0)
        dB = SMOOTHSTEP * Mathf.Log10(linear);
      else
        dB = MINATTEN;

      return dB;
    }

    /// <summary>
    /// Decibel to linear conversion
    /// </summary>
    /// <param name="dB">Decibel value to be converted</param>
    public static float DecibelToLinear(float dB)
    {
      // Example: -30 dB gives 10^(-30/30) = 0.1, which reverses LinearToDecibel.
      float linear = Mathf.Pow(POWERNUMBER, dB / SMOOTHSTEP);

      return linear;
    }

    /// <summary>
    /// Copies public fields by reflection, then each listed property by hand, then one custom curve
    /// for every AudioSourceCurveType. The clip is not among the listed properties.
    /// </summary>
    public static void CloneAudioSource( AudioSource source, AudioSource destination)
    {
      System.Type sourceType = source.GetType();
      System.Reflection.FieldInfo[] fis = sourceType.GetFields();
      foreach (var fi in fis)
      {
        fi.SetValue(destination, fi.GetValue(source));
      }

      destination.outputAudioMixerGroup = source.outputAudioMixerGroup;

      destination.bypassEffects         = source.bypassEffects;
      destination.bypassListenerEffects = source.bypassListenerEffects;
      destination.bypassReverbZones     = source.bypassReverbZones;
      
      destination.dopplerLevel = source.dopplerLevel;
      destination.panStereo    = source.panStereo;
      destination.priority     = source.priority;
      destination.spatialBlend  = source.spatialBlend;
      
      destination.loop          = source.loop;
      destination.volume       = source.volume;
      destination.pitch        = source.pitch;
      destination.spread       = source.spread;
      destination.rolloffMode  = source.rolloffMode;
      destination.minDistance  = source.minDistance;
      destination.maxDistance  = source.maxDistance;

      System.Array vals = System.Enum.GetValues(typeof(AudioSourceCurveType));
      foreach (AudioSourceCurveType ct in vals){
          destination.SetCustomCurve(ct, source.GetCustomCurve(ct));
      }

    }

    /// <summary>
    /// Routes the source to the first mixer group whose path matches groupName. It logs an error
    /// and returns false if the service, the mixer or a matching group is missing.
    /// </summary>
    public static bool AssignMixerGroup( AudioSource source, string groupName )
    {
      var sfxService = SFXService.Instance;

      if (sfxService == null)
      {
        Debug.LogError("Can't find SfxService, when trying to assign mix group (" + source.gameObject + ")");
        return( false );
      }
      
      var mixer = sfxService.Mixer;

      if (!mixer)
      {
        Debug.LogError("Audio mixer not found, when trying to assign mix group (" + source.gameObject + ")");
        return (false);
      }
        
      var matchingGroups = mixer.FindMatchingGroups( groupName );
      var mixGroup = matchingGroups.Length > 0 ? matchingGroups[0] : null;

      if (!mixGroup)
      {
        Debug.LogError("Mix group " + groupName + " not found (" + source.gameObject + ")");
        return (false);
      }

      source.outputAudioMixerGroup = mixGroup;

      return (true);
    }

    public static void ConnectMixerIfNotConnected(AudioSource source)
    {
      // Treats a source as unrouted when it has no group, or when its group is the mixer's own
      // output group.
      if ( !source.outputAudioMixerGroup || source.outputAudioMixerGroup == source.outputAudioMixerGroup.audioMixer.outputAudioMixerGroup)
      {
        if (AssignMixerGroup(source, "Ambient Effects"))
        {
          // Logged only after the "Ambient Effects" group was assigned.
          Debug.Log("Audio source " + source.gameObject + " mix group not assigned, using default");
        }
      }
    }
  }
}
