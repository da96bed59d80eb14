/*
 * Applies relationship effects, where a quality is held toward other characters and each
 * relationship has its own level. A null object applies the effect to the quality as a whole and
 * to every relationship. A given object changes, creates or removes only the relationship to that
 * character. Unless the cap check returns early or an exception is thrown, the possession's level
 * is then reset to the highest remaining relationship level, or to 0 if none remain. Target
 * properties are conferred, and a message built from a clone taken before any change is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.Result;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.QAssocExtensions
{
    public static class QAssocRelationshipExtensions
    {
        /// <summary>
        /// Adds whatever message the subject's call returns and sets Success to true without
        /// inspecting that message; coreResultInfo is passed by ref.
        /// </summary>
        public static void EnactRelationshipQualityEffect(this IQEffectWithRelationship relationshipQEffect, Character theSubject,
           Character theObject,
           ref CoreResultInfo coreResultInfo)
        {
            coreResultInfo.AddMessage(theSubject.EnactRelationshipQEffect(relationshipQEffect, theObject));
            coreResultInfo.Success = true;
        }
        
        public static IQualityChangeMessage EnactRelationshipQEffect<T>(this IList<T> list, Character theSubject,
            Character theObject, IQEffectWithRelationship qEffect) where T: class, IQPossession, new()
        {
            // Self-relationships and qualities not marked relationship capable are rejected with
            // exceptions before anything changes.
            if (theObject == theSubject)
                throw new Exception("relationships with oneself are not permitted");
            if (!qEffect.AssociatedQuality.RelationshipCapable)
                throw new Exception("quality " + qEffect.AssociatedQuality.Name + " is not relationship capable");

            // The cast needs T to implement IQPossessionWithRelationship; a non-null entry that
            // does not implement it throws InvalidCastException.
            var qp = (IQPossessionWithRelationship)(list.FirstOrDefault(qa => qa.AssociatedQuality == qEffect.AssociatedQuality));
            if (qp == null)
            {
                // A missing entry gets a fresh T that is not put in the list, so the clone and
                // later reads have an object to work on.
                qp = (IQPossessionWithRelationship)new T
                {
                    AssociatedQuality = qEffect.AssociatedQuality
                };
            }
            Relationship r = null;
            var qpb = ((T)qp).CloneOrDefault(qEffect.AssociatedQuality);

            if (theObject == null)
            {
                // Only a set-to-exactly of 0 is accepted. On a held quality it zeroes the
                // possession and every relationship.
                if (qEffect.SetToExactly != null)
                {
                    if (qEffect.SetToExactly.Value != 0)
                        throw new Exception("set to exactly other than zero on relationship qeffect");
                    if (list.HasQualityAtAll(qEffect.AssociatedQuality))
                    {
                        qp.Level = qEffect.SetToExactly.Value;
                        if (qp.Relationships != null)
                        {
                            foreach (var relationship in qp.Relationships)
                            {
                                relationship.Level = qEffect.SetToExactly.Value;
                            }
                        }
                    }
                }
                else if (list.HasQualityAtAll(qEffect.AssociatedQuality))
                {

                    // The cap is tested against the possession's level, which after any earlier
                    // call is its highest relationship level.
                    int cap = qEffect.AssociatedQuality.Cap ?? int.MaxValue;
                    if (qEffect.Level > 0 && qp.Level >= cap)
                    {
                        return new Priderel.Core.Result.QualityChangeMessages.QualityCapMessage(qpb, qp, qEffect);
                    }
                    else if (qEffect.AssociatedQuality.UsePyramidNumbers)
                    {
                        throw new Exception("relationship qualities cannot use pyramid numbers");
                    }
                    else
                    {
                        // The change is floored at 0 and copied to every relationship, so level 4
                        // with -6 gives 0 for all.
                        qp.Level = Math.Max(qp.Level + qEffect.Level, 0);
                        foreach (var relationship in qp.Relationships)
                        {
                            relationship.Level = qp.Level;
                        }
                        //in relationships, -ve to all is -ve to individual
                    }
                }
            }
            else
            {
                if (qEffect.SetToExactly != null)
                {
                    if (qEffect.SetToExactly.Value != 0)
                        throw new Exception("set to exactly other than zero on relationship qeffect");
                    if (list.HasQualityAtAll(qEffect.AssociatedQuality))
                    {

                        // Set-to-0 with an object removes and zeroes only that one relationship;
                        // the others are untouched.
                        r = qp.Relationships.FirstOrDefault(x => x.Object == theObject);
                        if (r != null)
                        {
                            qp.Relationships.Remove(r);
                            r.Level = 0;
                        }
                    }
                }
                else if (list.HasQualityAtAll(qEffect.AssociatedQuality))
                {
                    int cap = qEffect.AssociatedQuality.Cap ?? int.MaxValue;
                    r = qp.Relationships.FirstOrDefault(x => x.Object == theObject);
                    if (qEffect.Level > 0 && qp.Level >= cap)
                    {
                        return new Priderel.Core.Result.QualityChangeMessages.QualityCapMessage(qpb, qp, qEffect);
                    }
                    if (qEffect.AssociatedQuality.UsePyramidNumbers)
                    {
                        throw new Exception("relationship qualities cannot use pyramid numbers");
                    }
                    // An existing relationship moves by the effect, and one that reaches 0 or
                    // below is removed; level 2 with -3 gives 0 and is dropped. A missing
                    // relationship is created only for a non-negative change.
                    if (r != null)
                    {
                        int sum = Math.Max(r.Level + qEffect.Level, 0);
                        if (sum <= 0)
                        {
                            qp.Relationships.Remove(r);
                            r.Level = 0;
                        }
                        else
                        {
                            r.Level = sum;
                        }
                    }
                    else if (qEffect.Level >= 0)
                    {
                        r = new Relationship
                        {
                            AssociatedQuality = qEffect.AssociatedQuality,
                            Level = qEffect.Level,
                            Subject = theSubject,
                            Object = theObject
                        };
                        qp.Relationships.Add(r);
                    }
                }
                else if (qEffect.Level >= 0)
                {
                    // Reached when the quality is not held at effective level 1 or above:
                    // AddQuality is called, and its result gets a new relationship at the effect's
                    // level.
                    qp = (IQPossessionWithRelationship)(list.AddQuality(qEffect.AssociatedQuality, 0));
                    r = new Relationship { Level = qEffect.Level, Subject = theSubject, Object = theObject, AssociatedQuality = qEffect.AssociatedQuality };
                    qp.Relationships.Add(r);
                }      
            }
            // Relationships at 3 and 5, with the 5 lowered by 4, give max(3, 1) = 3. With no
            // relationships the level becomes 0, even after a whole-quality change.
            qp.Level = (qp.Relationships != null && qp.Relationships.Any() ? qp.Relationships.Max(x => x.Level) : 0);
            qEffect.ConferTargetProperties(qp);
            // r is null when no single relationship was touched, as in the whole-quality branch.
            return new Priderel.Core.Result.QualityChangeMessages.RelationshipQualityChangeMessage(r, qpb, qp, qEffect);
        }
    }
}
