/*
 * Extension methods that keep a list of quality associations keyed by quality Id, raising or
 * adding entries and removing them. They also test whether an association's quality is allowed on
 * both qualities and characters.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.DataInterfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssocExtensions
{
  public static class BaseQAssocExtensions
  {
    public static bool IsAspectAssoc(this IQAssoc assoc)
    {
      return assoc.AssociatedQuality.AllowedOn ==
             Priderel.Interfaces.Enums.QualityAllowedOn.QualityAndCharacter;
    }

    public static T AddQuality<T>(this IList<T> list, Quality q, int level) where T : IQAssocWithLevel, new()
    {
      // SingleOrDefault throws if two entries share the Id, so each quality should appear at most
      // once in the list.
      var q1 = list.SingleOrDefault(qa => qa.AssociatedQuality.Id == q.Id);

      if (q1 != null)
      {
        // Levels accumulate: an entry at 3 given level 2 becomes 5, and a negative level lowers
        // it.
        q1.Level = q1.Level + level;
        return q1;
      }

      var q2 = new T() { AssociatedQuality = q, Level = level };
      list.Add(q2);
      return q2;
    }

    public static bool RemoveQuality<T>(this IList<T> list, Quality q) where T : IQAssoc
    {
      // Repeats until no entry matches, so duplicates are removed too; the result is true even
      // when nothing matched.
      while (list.Any(qp => qp.AssociatedQuality.Id == q.Id))
      {
        list.Remove(list.First(qp => qp.AssociatedQuality.Id == q.Id));
      }

      return true;
    }

    public static bool RemoveAllQualities<T>(this IList<T> list) where T : IQAssoc
    {
      list.Clear();
      return true;
    }
  }
}
