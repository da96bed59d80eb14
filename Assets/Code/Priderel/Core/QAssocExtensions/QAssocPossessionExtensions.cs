/*
 * Extension methods that read and change a list of quality possessions, the per-owner entries that
 * hold a level, XP and target fields for each Quality. Lookups find the single entry for a quality
 * and return 0 or false when it is absent. Because they use SingleOrDefault, a second entry for
 * the same quality throws. The changing methods (ModifyQualityPossessed, Acquire,
 * AcquireAtExplicitLevel, EnactQEffect) clone the entry before mutating it in place, so the
 * message they return can compare the before and after states. EnactQEffect also passes level
 * changes on to aspect qualities and ends by conferring objective target properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.Result;
using Priderel.Core.Result.QualityChangeMessages;
using Priderel.Core.Strategies;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.QAssocExtensions
{
    public static class QAssocPossessionExtensions
    {
        /// <summary>
        /// Takes the before-state for a change message; a null entry yields a fresh T carrying only
        /// q, so there is always something to compare against.
        /// </summary>
        public static T CloneOrDefault<T>(this T qpossession, Quality q) where T : class, IQPossession, new()
        { 
            return qpossession == null ? qpossession.Default(q) : (T) qpossession.Clone();
        }

        public static T OrDefault<T>(this T qpossession, Quality q) where T : class, IQPossession, new()
        {
            return qpossession ?? qpossession.Default(q);
        }

        /// <summary>
        /// This may be called on a null receiver, as CloneOrDefault and OrDefault do; that works
        /// because an extension method takes the receiver as an ordinary argument and Default never
        /// reads it.
        /// </summary>
        public static T Default<T>(this T qpossession, Quality q) where T : class, IQPossession, new()
        {
            return new T {AssociatedQuality = q};
        }

        public static void RemoveZeroLevelQualities<T>(this List<T> list) where T : class, IQPossession
        {
            list.RemoveAll(x => x.Level <= 0);
        }

        public static IQualityChangeMessage ModifyQualityPossessed<T>(this IList<T> list, Quality q, int byQuantity) where T : class, IQPossession, new()
        {
            IQualityChangeMessage message = null;
            // Matched by Id. A quality missing from the list leaves message null, and nothing is
            // added here, so callers must make sure an entry exists first.
            var qp = list.SingleOrDefault(qa => qa.AssociatedQuality.Id == q.Id);
            var qe = new BaseQEffect {AssociatedQuality = q, Level = byQuantity};
            if (qp != null)
            {
                // The clone is taken before any mutation, because qp itself is changed in place
                // below.
                var qPossessionBefore = qp.CloneOrDefault(q);
                
                // A rise at or above the cap changes nothing and only reports the cap; falls still
                // go through.
                if (byQuantity > 0 && q.Cap != null && qp.Level >= q.Cap)
                {
                    message = new QualityCapMessage(qPossessionBefore, qp, qe);
                }
                else if (q.UsePyramidNumbers)
                {
                    // Pyramid qualities change by XP, and the strategy works out the resulting
                    // level on qp.
                    var strategy = new XPChangeStrategy();
                    strategy.SetNewLevelForXPChange(qp, byQuantity);
                    message = MessageForPyramidChange(qPossessionBefore, qp, qe);
                }
                else
                {
                    // There is nothing to lower from zero, so no message is produced.
                    if (qp.Level == 0 && byQuantity <= 0)
                    {
                        return null;
                    }
                    // The change is clamped both ways. Level 3 with -5 becomes -3 and ends at 0;
                    // cap 10 and level 8 with +5 becomes min(5, 2) = 2 and ends at 10.
                    if (-byQuantity > qPossessionBefore.Level)
                    {
                        byQuantity = -qPossessionBefore.Level;
                    }
                    byQuantity = Math.Min(byQuantity, (q.Cap ?? int.MaxValue) - qp.Level);

                    qp.Level = qp.Level + byQuantity;
                    message = new StandardQualityChangeMessage(qPossessionBefore, qp, qe);
                }

            }
            
               return message;
        }

        public static QualityChangeMessage MessageForPyramidChange(IQPossession before, IQPossession after, IQEffect qEffect)
        {
            var qualityChanged = after.AssociatedQuality;
            // Only Progress and Venture at level 0 are suppressed; every other category and level
            // gets a pyramid message.
            if (qualityChanged.Category == Category.Progress || qualityChanged.Category == Category.Venture)
            {
                if (after.Level == 0)
                {
                    //Where progress has a pyramid number of zero, we don't need to show the quality message.
                    //In any other case, a pyramid quality at zero shows a message that wasn't needed.
                    return null; 
                }
            }
            return new PyramidQualityChangeMessage(before, after, qEffect);
        }

        
        //Is the possessions list a set of copies of the items in the given ipq?
        public static bool QualitiesIdenticalWith<T>(this IList<T> list, IPossessesQualities ihq) where T: IQPossession
        { 
            // Every entry must match ihq in both quality and level, and the counts must agree so
            // that ihq holds nothing extra; the loop does not stop at the first mismatch.
            bool identical = true;
            foreach (var qp in list)
            {
                if (!qp.MatchesQualityWithExactlySameLevel(ihq))
                {
                    identical = false;
                }
            }
            return identical && list.Count == ihq.OwnQualitiesCount;
        }

        public static bool RemoveQualityPossessed<T>(this IList<T> list, Quality q) where T : IQAssoc
        {
           return list.RemoveQuality(q);
        }

        /// <summary>
        /// An absent quality counts as level 0, and ipq is not read by this lookup.
        /// </summary>
        public static int GetEffectiveQualityLevel<T>(this IList<T> list, Quality q, IPossessesQualities ipq) where T : class, IQPossession
        {
               T qp = list.SingleOrDefault(l => l.AssociatedQuality == q);
               return qp == null ? 0 : qp.EffectiveLevel;
        }

        /// <summary>
        /// Same lookup as above, but it returns the base Level rather than EffectiveLevel.
        /// </summary>
        public static int GetUnmodifiedQualityLevel<T>(this IList<T> list, Quality q, IPossessesQualities ipq) where T: class, IQPossession
        {
            T qp = list.SingleOrDefault(l => l.AssociatedQuality == q);
            return qp == null ? 0 : qp.Level;
        }

        /// <summary>
        /// Matches by name, so two held qualities sharing a name make SingleOrDefault throw.
        /// </summary>
        public static int GetEffectiveQualityLevel<T>(this IList<T> list, string qName, IPossessesQualities ipq) where T: class, IQPossession
        {
            T qp = list.SingleOrDefault(l => l.AssociatedQuality.Name == qName);
            return qp == null ? 0 : qp.EffectiveLevel;
        }

        /// <summary>
        /// For each held quality, collects the entries for aspectQuality from that quality's own
        /// possessed qualities; a quality with several such entries contributes all of them.
        /// </summary>
        public static IEnumerable<IQPossession> GetAspects<T>(this IEnumerable<T> list, Quality aspectQuality) where  T: IQPossession 
        {
            return
                list.SelectMany(x => x.AssociatedQuality.QualitiesPossessedList.Where(y => (y.AssociatedQuality == aspectQuality)))
                    .Cast<IQPossession>()
                    .ToList();
        }  

        public static int GetEffectiveQualityLevel<T>(this IList<T> list, int qualityId, IPossessesQualities ipq) where T: class, IQPossession
        {
               T qp = list.SingleOrDefault(l => l.AssociatedQuality.Id == qualityId);
               return qp == null ? 0 : qp.EffectiveLevel;
        }

        public static int GetUnmodifiedQualityLevel<T>(this IList<T> list, int qualityId, IPossessesQualities ipq) where T : class, IQPossession
        {
            T qp = list.SingleOrDefault(l => l.AssociatedQuality.Id == qualityId);
            return qp == null ? 0 : qp.Level;
        }

        /// <summary>
        /// Returns 0 XP when the quality is not held.
        /// </summary>
        public static int GetQualityXP<T>(this IList<T> list, Quality q) where T:class, IQPossession
        
        {
            T qp = list.SingleOrDefault(l => l.AssociatedQuality == q);
            return qp == null ? 0 : qp.XP;
        }

        /// <summary>
        /// True only when the quality is held with an effective level of at least 1; an entry at
        /// level 0 gives false.
        /// </summary>
        public static bool HasQualityAtAll<T>(this IList<T> list, Quality q) where T : class, IQPossession
        {
            return list.HasEffectiveQualityAtLevelOrHigher(q, 1, null);
        }

        /// <summary>
        /// Checks presence only, so an entry at level 0 still counts.
        /// </summary>
        public static bool ContainsQuality<T>(this IList<T> list, Quality q) where T: class, IQPossession
        {
            T qp = list.SingleOrDefault(l => l.AssociatedQuality == q);
            return qp != null;
        }

        public static bool HasEffectiveQualityAtLevelOrHigher<T>(this IList<T> list, Quality q, int? level, IPossessesQualities ipq) where T : class, IQPossession
        {
            T qp = list.SingleOrDefault(l => l.AssociatedQuality == q);
            // With no entry, the level counts as 0. A requirement of null or of at most 0 then
            // passes: level 1 gives false and level 0 gives true.
            if (qp == null)
                return (level ?? 0) <= 0;
          
            // A held quality with a null requirement gives false.
            return level != null && GetEffectiveQualityLevel(list, q, ipq) >= level;
        }

        public static bool HasEffectiveQualityAtLevelOrLower<T>(this IList<T> list, Quality q, int? level, IPossessesQualities ipq) where T:class, IQPossession
        {
            T qp = list.SingleOrDefault(l => l.AssociatedQuality == q);
            // An absent quality passes whatever level is asked; a present one with a null level
            // fails.
            return qp == null || (level != null && GetEffectiveQualityLevel(list, q, ipq) <= level);
        }

        public static bool HasEffectiveQualityAtExactLevel<T>(this IList<T> list, Quality q, int level, IPossessesQualities ipq) where T:BaseQPossession
        {
            // An absent quality reads as 0, so asking for exact level 0 matches it.
            var effectiveQualLevel = list.GetEffectiveQualityLevel(q, ipq);
            return (effectiveQualLevel == level);
        }

        //effect Quality acquire
        public static IQualityChangeMessage Acquire<T>(this IList<T> list, Quality q, int byQuantity, QualityAllowedOn possessorType) where T: class, IQPossession, new()
        {

            // AddQuality is called with level 0 before the change, because ModifyQualityPossessed
            // returns null for a quality not in the list; a possessor type not allowed gets null.
            if (q.AllowedOn == possessorType)
            {
                list.AddQuality(q, 0);
                return list.ModifyQualityPossessed(q, byQuantity);
            }
            return null;
        }

        //effect quality setToExactly
        public static IQualityChangeMessage AcquireAtExplicitLevel<T>(this IList<T> list, Quality q, int level, QualityAllowedOn possessorType) where T: class, IQPossession, new()
        {

            var qp = list.SingleOrDefault(qa => qa.AssociatedQuality == q);
            // When the quality is absent, the message compares against a fresh default.
            var qPosessionBefore = qp.CloneOrDefault(q);

            if (q.AllowedOn == possessorType)
            {
                // An existing entry has its level set directly. For a positive level AddQuality is
                // also called, and its return becomes the after-entry.
                if (list.ContainsQuality(q))
                {
                    qp.Level = level;
                }

                if (level > 0)
                {
                   qp = list.AddQuality(q, level);
                }

            }
            // The message is returned even when AllowedOn does not match; the after-entry is then
            // the unchanged entry, or null.
            return new QualityExplicitlySetMessage(qPosessionBefore, qp, new BaseQEffect {AssociatedQuality = q,SetToExactly = level });
        }

        public static IQualityChangeMessage EnactQEffect<T>(this IList<T> list, IPossessesQualities ipq, IQEffect qEffect) where T : class, IQPossession, new()
        {
            var q = qEffect.AssociatedQuality;
            var qp = list.FirstOrDefault(qa => qa.AssociatedQuality == q);
            var qPossessionBefore = qp.CloneOrDefault(q);
            // The cap is recalculated against the possessor before any cap is read below.
            q.RecalculateCap(ipq);

            IQualityChangeMessage message = null;
            // Advanced values computed from ipq win over the plain SetToExactly and Level whenever
            // they are not null.
            var setToExactly = qEffect.GetAdvancedSetToExactly(ipq) ?? qEffect.SetToExactly;
            var levelChangeBy = qEffect.GetAdvancedChangedBy(ipq) ?? qEffect.Level;

            // The cap applies here, so setting 8 with cap 5 gives 5, and XP resets. An absent
            // quality is added only for a positive value, so setting it to 0 leaves qp null.
            if (setToExactly != null)
            {
                var finalLevel = Math.Min(setToExactly.Value, q.Cap ?? int.MaxValue);
                if (list.ContainsQuality(q))
                {
                    qp.Level = finalLevel;
                    qp.XP = 0;
                }
                else if (setToExactly.Value > 0)
                {
                    qp = list.AddQuality(q, finalLevel);
                }
                message = new QualityExplicitlySetMessage(qPossessionBefore, qp, qEffect);
            }
            else
            {
                // A relative change needs an entry, so an absent quality is added at 0 first.
                if (!list.ContainsQuality(q))
                {
                    qp = list.AddQuality(q, 0);
                }

                var qCap = q.Cap ?? int.MaxValue;

                if (levelChangeBy > 0 && qp.Level >= qCap)
                {
                    message = new QualityCapMessage(qPossessionBefore, qp, qEffect);
                }
                else if (q.UsePyramidNumbers)
                {
                    var strategy = new XPChangeStrategy();
                    strategy.SetNewLevelForXPChange(qp, levelChangeBy);
                    message = MessageForPyramidChange(qPossessionBefore, qp, qEffect);
                }
                else
                {
                    // The cap is applied first, then the floor at zero. Cap 5 and level 4 with +3
                    // gives min(3, 1) = 1, so the level becomes 5; level 2 with -5 gives -2, so
                    // the level becomes 0.
                    levelChangeBy = Math.Min(levelChangeBy, (q.Cap ?? int.MaxValue) - qp.Level); //Cap here;

                    if ((levelChangeBy + qp.Level) < 0)
                    {
                        levelChangeBy = -qp.Level;
                    }

                    qp.Level = qp.Level + levelChangeBy;
                    message = new StandardQualityChangeMessage(qPossessionBefore, qp, qEffect);
                }
            }

            if (qp != null)
            {
                // Each aspect of the changed quality receives this change times the aspect's
                // level; a change of 2 with an aspect at level 3 passes 6 to AddQuality.
                var effectiveQualityChange = qp.Level - qPossessionBefore.Level; //equals the EffectiveChange unless you got capped
                foreach (var aspect in qp.AssociatedQuality.QualitiesPossessedList)
                {
                    list.AddQuality(aspect.AssociatedQuality, effectiveQualityChange * aspect.Level);
                }
            }
            // This runs even when qp is null; ConferTargetProperties then returns at once.
            qEffect.ConferTargetProperties(qp);
            return message;
        }

        public static void ConferTargetProperties(this IQEffect qEffect, IQPossession matchingQa)
        {
            if (matchingQa == null)
            {
                return;
            }
            // Only an Objective still held above 0 takes the target level, target quality and
            // completion message from the effect; in any other case all three are cleared.
            if (matchingQa.Level > 0 && matchingQa.AssociatedQuality.Category == Category.Objective)
            {
                matchingQa.TargetLevel = qEffect.TargetLevel;
                matchingQa.TargetQuality = qEffect.TargetQuality;
                matchingQa.CompletionMessage = qEffect.CompletionMessage;
            }
            else
            {
                matchingQa.TargetLevel = null;
                matchingQa.TargetQuality = null;
                matchingQa.CompletionMessage = null;
            }
        }
    }
}
