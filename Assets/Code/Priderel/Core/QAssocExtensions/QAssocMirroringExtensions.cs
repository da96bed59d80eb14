/*
 * Applies a quality effect to a primary possessor with a strength capped by what a secondary
 * possessor holds. When mirroring, it takes the same amount away from the secondary, and it also
 * merges such effects into a list. Primary messages and, when mirroring, secondary messages go
 * into the caller's result.
 */
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Result;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Priderel.Core.QAssocExtensions
{
  public static class QAssocMirroringExtensions
  {
    /// <summary>
    /// Enact a quality effect that copies it's strength from another quality in secondary.
    /// </summary>
    public static void MirrorQualityEffect<T>(this T mirroredQEffect, IPossessesQualities primary, IPossessesQualities secondary, ref CoreResultInfo result) where T : IQEffectWithMirroring
    {
      if (mirroredQEffect.SetToExactly != null) return;

      // The applied amount is the smaller of the effect's level and the secondary's effective
      // level: level 5 against a secondary holding 3 applies 3.
      var level = Math.Min(mirroredQEffect.Level, secondary.GetEffectiveQualityLevel(mirroredQEffect.AssociatedQuality));

      // When that amount is zero or negative, including any negative effect level, nothing is
      // applied and result is left unchanged.
      if (level <= 0) return;

      var requiredChanges = new BaseQEffect()
      {
        AssociatedQuality = mirroredQEffect.AssociatedQuality,
        Level = level,
        OnlyIfAtLeast = mirroredQEffect.OnlyIfAtLeast,
        OnlyIfNoMoreThan = mirroredQEffect.OnlyIfNoMoreThan,
      };

      var outgoingResult = new CoreResultInfo();

      if (mirroredQEffect.Mirroring)
      {
        // Range checks run against the secondary only when mirroring, and their messages go into a
        // local result that is then discarded.
        if (!mirroredQEffect.PossessorSatisfiesQualityRanges(secondary, ref outgoingResult))
        {
          return;
        }
      }
      result.Success = true;
      result.AddMessage(primary.EnactQEffect(requiredChanges));

      if (mirroredQEffect.Mirroring)
      {
        // The secondary loses exactly what the primary gained, so the amount moves between
        // possessors rather than being created.
        var opposingChanges = new BaseQEffect()
        {
          AssociatedQuality = mirroredQEffect.AssociatedQuality,
          Level = (-level),
          OnlyIfAtLeast = mirroredQEffect.OnlyIfAtLeast,
          OnlyIfNoMoreThan = mirroredQEffect.OnlyIfNoMoreThan,
        };

        result.AddSecondaryMessage(secondary.EnactQEffect(opposingChanges));
      }

    }

    public static void SpecifyMirroredQualityEffect<T>(this IList<T> list, T qEffect) where T : class, IQEffectWithMirroring, new()
    {
      // Matching compares AssociatedQuality references, not Ids, and a new effect is stored as the
      // very instance passed in.
      var existingEffect = list.FirstOrDefault(x => x.AssociatedQuality == qEffect.AssociatedQuality);

      if (existingEffect == null)
      {
        list.Add(qEffect);
        return;
      }

      existingEffect.SetToExactlyAdvanced = qEffect.SetToExactlyAdvanced;
      existingEffect.ChangeByAdvanced = qEffect.ChangeByAdvanced;
      existingEffect.AssociatedQuality = qEffect.AssociatedQuality;
      existingEffect.CompletionMessage = qEffect.CompletionMessage;
      existingEffect.TargetLevel = qEffect.TargetLevel;
      existingEffect.Level = qEffect.Level;
      existingEffect.Mirroring = qEffect.Mirroring;
      existingEffect.OnlyIfAtLeast = qEffect.OnlyIfAtLeast;
      existingEffect.OnlyIfNoMoreThan = qEffect.OnlyIfNoMoreThan;
      existingEffect.SetToExactly = qEffect.SetToExactly;
    }
  }
}
