using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.Result;

namespace Priderel.Core.QAssocExtensions
{
  public static class QAssocEffectExtensions
  {
    /// <summary>
    /// Enact all of the qualities in this collection on the qualities object passed in.
    /// </summary>
    public static CoreResultInfo EnactQualityEffects<T>(this IList<T> list, IPossessesQualities onQualityPossessor) where T : IQEffect
    {
      // Starts as a success; the range checks in the filter below may record failures on qcr
      // through the ref.
      var qcr = new CoreResultInfo(true);

      // order by in order of precedence ID - that is the same order they should be defined in the database.
      var sortedList = list
        // if setToexactly has no value, there's no point to the ChangeShown calculation as we can be sure we will be making a change to the qualities.
        .Where(qa => onQualityPossessor.IsQualityAllowedOnThis(qa.AssociatedQuality) && qa.PossessorSatisfiesQualityRanges(onQualityPossessor, ref qcr) && ChangeShown(qa, onQualityPossessor))
        .OrderBy(x => x.Id);

      // OrderBy buffers the whole filtered sequence on the first iteration, so every filter check
      // runs against the possessor's state before any effect here is enacted.
      foreach (var qa in sortedList)
      {
        qcr.Append(qa.EnactQualityEffect(onQualityPossessor));
      }

      return qcr;
    }

    /// <summary>
    /// Determines whether an IEffect will actually change the value of anything.
    /// The order of operations is:
    /// Set To Exactly - if not null, Level or Advanced (there's no point calculating the level as it won't affect the outcome).
    /// If not null, this only has an effect if it is at a different value to the existing value
    /// Next is Advanced, if not null, there's no point calculating the level.
    /// Otherwise, lastly, Level will directly affect the change
    /// </summary>
    public static bool ChangeShown(IQEffect qEffect, IPossessesQualities ipq)
    { 
      // Any set-to value, plain or expression, counts as a change without being compared with the
      // current level.
      if (qEffect.SetToExactlyAdvanced != string.Empty || qEffect.SetToExactly.HasValue)
      {
        return true;
      }

      // An expression result overrides Level, e.g. a ChangeByAdvanced that evaluates to 0 means no
      // change even when Level is 3. A failed expression falls back to Level.
      var advancedChangedBy = qEffect.GetAdvancedChangedBy(ipq);
      var changeLevel = advancedChangedBy ?? qEffect.Level;
      return changeLevel != 0;
    }

    /// <summary>
    /// Adds or removes an IQAssoc to or from it's collection of similar objects in a saveFile. E.g. Associate Storylet 31 With Quality 30 to a Location.
    /// Pass in level 0 to remove an IQEffect. A value of 0 for level means the relationship doesn't exist between both IQAssocs
    /// If you pass in a value of zero, the card will be removed. Otherwise, it will be updated in and added to the list, if it doesn't currently exist.
    /// </summary>
    public static T SpecifyQualityEffect<T>(this IList<T> list, Quality q, int level) where T : class, IQEffect, new()
    {
      // Shorthand with no range limits and no set-to value.
      return list.SpecifyQualityEffect(q, level, null, null, null);
    }

    /// <summary>
    /// This method should only be used in situations where existing behaviour should be supported and QArbalest is not saving the changes.
    /// Adds or removes an IQAssoc to or from it's collection of similar objects in a saveFile. E.g. Associate Storylet 31 With Quality 30 to a Location.
    /// Pass in level 0 to remove an IQEffect. A value of 0 for level means the relationship doesn't exist between both IQAssocs
    /// If you pass in a value of zero, the card will be removed. Otherwise, it will be updated in and added to the list, if it doesn't currently exist.
    /// </summary>
    public static T SpecifyQualityEffect<T>(this IList<T> list, Quality q, int level, int? onlyIfAtLeast, int? onlyIfNoMoreThan, int? setToExactly) where T : class, IQEffect, new()
    {
      // The long overload takes setToExactly third and onlyIfAtLeast eighth, so the arguments are
      // reordered here; expression, target and message fields are passed as null.
      return list.SpecifyQualityEffect(q, level, setToExactly, null, null, onlyIfNoMoreThan, null, onlyIfAtLeast, null, false, null, null, null);
    }

    /// <summary>
    /// Specifies a new QualityEffect based on an existing instance of IQEffect
    /// </summary>
    public static T SpecifyQualityEffect<T>(this IList<T> list, T qEffect) where T : class, IQEffect, new()
    {
      // Copies each field of qEffect into the list's entry for its quality; qEffect itself is
      // never added, so the list holds a separate instance.
      return list.SpecifyQualityEffect(qEffect.AssociatedQuality, qEffect.Level, qEffect.SetToExactly, qEffect.ChangeByAdvanced, qEffect.SetToExactlyAdvanced, qEffect.OnlyIfNoMoreThan, qEffect.OnlyIfNoMoreThanAdvanced, qEffect.OnlyIfAtLeast, qEffect.OnlyIfAtLeastAdvanced, qEffect.ForceEquip, qEffect.TargetQuality, qEffect.TargetLevel, qEffect.CompletionMessage);
    }

    /// <summary>
    /// Adds or removes an IQAssoc to or from it's collection of similar objects in a saveFile. E.g. Associate Storylet 31 With Quality 30 to a Location.
    /// Pass in level 0 to remove an IQEffect. A value of 0 for level means the relationship doesn't exist between both IQAssocs
    /// If you pass in a value of zero, the card will be removed. Otherwise, it will be updated in and added to the list, if it doesn't currently exist.
    /// </summary>
    public static T SpecifyQualityEffect<T>(this IList<T> list, Quality q, int level, int? setToExactly,
      string advancedChangeBy, string advancedSetTo, int? onlyIfNoMoreThan, string advancedOnlyIfNoMoreThan, int? onlyIfAtLeast, string advancedOnlyIfAtLeast,
      bool forceEquip, Quality targetQuality, int? targetLevel, string completionMessage)
      where T : class, IQEffect, new()
    {
      // Lookup is by quality id; more than one entry for the id makes SingleOrDefault throw.
      var q1 = list.SingleOrDefault(qa => qa.AssociatedQuality.Id == q.Id);

      if (q1 != null)
      {
        // Level 0 with no set-to value and no change expression removes the entry; q1 is still
        // updated and returned afterwards, no longer in the list.
        if (level == 0 && !setToExactly.HasValue && string.IsNullOrEmpty(advancedSetTo) && string.IsNullOrEmpty(advancedChangeBy))
        {
          list.RemoveQuality(q);
        }

        // Every field is overwritten, so arguments passed as null clear what was there before.
        q1.Level = level;
        q1.OnlyIfAtLeast = onlyIfAtLeast;
        q1.OnlyIfAtLeastAdvanced = advancedOnlyIfAtLeast;
        q1.OnlyIfNoMoreThanAdvanced = advancedOnlyIfNoMoreThan;
        q1.OnlyIfNoMoreThan = onlyIfNoMoreThan;
        q1.SetToExactly = setToExactly;
        q1.TargetQuality = targetQuality;
        q1.TargetLevel = targetLevel;
        q1.CompletionMessage = completionMessage;
        q1.ChangeByAdvanced = advancedChangeBy;
        q1.SetToExactlyAdvanced = advancedSetTo;
        q1.ForceEquip = forceEquip;

        return q1;
      }

      // A new entry is added even when level is 0; only existing entries are removed by a zero
      // level.
      var q2 = new T()
      {
        AssociatedQuality = q,
        Level = level,
        OnlyIfAtLeast = onlyIfAtLeast,
        OnlyIfNoMoreThan = onlyIfNoMoreThan,
        OnlyIfAtLeastAdvanced = advancedOnlyIfAtLeast,
        OnlyIfNoMoreThanAdvanced = advancedOnlyIfNoMoreThan,
        SetToExactly = setToExactly,
        ChangeByAdvanced = advancedChangeBy,
        SetToExactlyAdvanced = advancedSetTo,
        TargetQuality = targetQuality,
        TargetLevel = targetLevel,
        CompletionMessage = completionMessage,
        ForceEquip = forceEquip
      };

      list.Add(q2);

      return q2;
    }

    /// <summary>
    /// This is an increasely common way of using IQAssocs is a 'KeyCollection' - think bindings on buttons, etc. 
    /// This only returns a boolean as we don't have direct control over which specific level of Quality is tested for 
    /// IQAssocs. They don't really have levels of that sort.
    /// </summary>
    public static bool AffectsQualityAtLevelOrBetter<T>(this IList<T> list, int id, int level) where T : class, IQAssocWithLevel
    {
      // Matches on id with Level at or above level, e.g. an entry at 5 satisfies level 3. An empty
      // list gives false.
      return list.Any(qa => qa.AssociatedQuality.Id == id && qa.Level >= level);
    }

    /// <summary>
    /// Checks to see if this particular quality relationship is set at a certain level. 
    /// Returns false if no card relates the two quality together.
    /// </summary>
    public static bool AffectsQualityAtExactLevel<T>(this IList<T> list, int id, int level) where T : class, IQAssocWithLevel
    {
      // Needs an entry with both the id and exactly this level; an empty list gives false.
      return list.Any(qa => qa.AssociatedQuality.Id == id && qa.Level == level);
    }

    /// <summary>
    /// Enact the effect of changing a quality or series of qualities on a given quality.
    /// </summary>
    public static CoreResultInfo EnactQualityEffect(this IQEffect qeffect, IPossessesQualities ihq)
    {
      // Carries only this effect's message, so the caller's Append adds one change per enacted
      // effect.
      var result = new CoreResultInfo();
      result.AddMessage(ihq.EnactQEffect(qeffect));
      return result;
    }
  }
}
