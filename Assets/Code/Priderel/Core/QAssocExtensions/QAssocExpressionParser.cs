using System;
using System.Linq;
using System.Text.RegularExpressions;
using Priderel.Core.Arbiters;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Interfaces;
using Assets.Plugins.MathosParser;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssocExtensions
{
  public static class QAssocExpressionParser
  {
    private const string INFINITY_RESULT = "Infinity";

    /// <summary>
    /// Evaluate a maths expression.
    /// </summary>
    public static int Evaluate(string expression)
    {
      var p = new MathParser(true, true, true);

      var result = p.Parse(expression);
      // Math.Round defaults to rounding halves to even, so 2.5 gives 2 and 3.5 gives 4.
      return (int)Math.Round(result);
    }


    /// <summary>
    /// Gets the result of the advanced expression if any exists, otherwise returns null.
    /// </summary>
    public static int? GetAdvancedChangedBy(this IQEffect qEffect, IPossessesQualities possessesQualities)
    {
      // Null when ChangeByAdvanced is empty or cannot be evaluated; callers then fall back to
      // Level.
      return possessesQualities.TryGetExpressionResultForQualityPossessor(qEffect.ChangeByAdvanced);
    }

    /// <summary>
    /// Gets the result of the advanced expression if any exists, otherwise returns null.
    /// </summary>
    public static int? GetAdvancedSetToExactly(this IQEffect qEffect, IPossessesQualities possessesQualities)
    {
      return possessesQualities.TryGetExpressionResultForQualityPossessor(qEffect.SetToExactlyAdvanced);
    }

    /// <summary>
    /// returns the result of a given expression in the context of an IPossessesQualities
    /// </summary>
    public static int? TryGetExpressionResultForQualityPossessor(this IPossessesQualities possessesQualities, string expression)
    {
      if (string.IsNullOrEmpty(expression)) return null;

      try
      {
        // Quality tokens are resolved before dice, so "[d:[q:5]]" rolls a die whose sides equal
        // quality 5's effective level. The prefixes differ, so each pass leaves the other token
        // kinds alone.
        expression = ReplaceQAssocExpressionIdsForRelationshipLevel(expression, possessesQualities);
        expression = ReplaceQAssocExpressionIdsForEffectiveLevels(expression, possessesQualities);
        expression = ReplaceQAssocExpressionIdsForUnmodifiedLevels(expression, possessesQualities);
        expression = ReplaceQAssocExpressionRandomNumbers(expression);

        // Evaluate throws on a malformed expression; the catch below turns that into null.
        var result = Evaluate(expression);
        return result;
      }
      catch (Exception e)
      {
        // Any failure is logged and reported as null, never thrown to the caller.
        UnityEngine.Debug.LogError("Problem parsing expression: " + e.Message);
        return null;
      }
    }

    /// <summary>
    /// Replaces quality ids with the level of the given quality relationship for the IQualityPossessor passed in.
    /// </summary>
    public static string ReplaceQAssocExpressionIdsForRelationshipLevel(this string textToReplaceTokensIn, IPossessesQualities possessesQualities)
    {
      // Both [rs:id] and [ro:id] are answered from the possessor's QualitiesPossessed by id; a
      // non-numeric or absent id yields "0".
      var regex = new Regex("\\[(rs|ro):([^\\]]+)\\]");

      return regex.Replace(textToReplaceTokensIn, match =>
      {
        if (match.Groups.Count < 2)
        {
          // malformed quality token
          return "0";
        }

        var qualityIdMatched = match.Groups[2].Value.Trim();

        if (!int.TryParse(qualityIdMatched, out int qualityId))
        {
          return "0";
        }
        var qualityRelationship = possessesQualities.QualitiesPossessed.FirstOrDefault(x => x.AssociatedQuality.Id == qualityId);

        if (qualityRelationship != null)
        {
          return qualityRelationship.Level.ToString();
        }

        return "0";
      });
    }



    /// <summary>
    /// Replaces [d: X] with a random number between 1 and X
    /// </summary>
    public static string ReplaceQAssocExpressionRandomNumbers(this string textToReplaceTokensIn)
    {
      // A non-numeric side count yields "0" rather than a roll.
      var regex = new Regex("\\[d:([^\\]]+)\\]");
      try
      {
        return regex.Replace(textToReplaceTokensIn, match =>
          {
            if (match.Groups.Count < 2)
            {
              // malformed quality token
              return "0";
            }

            var diceSides = match.Groups[1].Value.Trim();

            if (int.TryParse(diceSides, out int diceSidesInt))
            {
              var rolledValue = Dice.Instance.RollDice(diceSidesInt);
              return rolledValue.ToString();
            }

            return "0";
          });
      }
      catch (Exception ex)
      {
        // Returns null on failure, not the unchanged text.
        UnityEngine.Debug.Log("ReplaceQAssoc Exception: " + ex.Message);
        return null;
      }
    }

    /// <summary>
    /// Replaces quality ids with the given quality's unmodified level for the IQualityPossessor passed in.
    /// </summary>
    public static string ReplaceQAssocExpressionIdsForUnmodifiedLevels(this string textToReplaceTokensIn, IPossessesQualities possessesQualities)
    {
      // [qb:id] gives the stored Level, where [q:id] gives EffectiveLevel; e.g. "[qb:7]*2" with
      // level 4 becomes "4*2".
      var regex = new Regex("\\[qb:([^\\]]+)\\]");

      return regex.Replace(textToReplaceTokensIn, match =>
      {
        if (match.Groups.Count < 2)
        {
          // malformed quality token
          return "0";
        }

        var qualityIdMatched = match.Groups[1].Value.Trim();

        if (!int.TryParse(qualityIdMatched, out int qualityId))
        {
          return "0";
        }

        return possessesQualities.GetUnmodifiedQualityLevel(qualityId).ToString();

      });
    }

    /// <summary>
    /// Replaces quality ids with the given quality's final effective level for the IQualityPossessor passed in.
    /// </summary>
    public static string ReplaceQAssocExpressionIdsForEffectiveLevels(this string textToReplaceTokensIn, IPossessesQualities possessesQualities)
    {
      // The id is trimmed, so "[q: 7]" and "[q:7]" read the same quality.
      var regex = new Regex("\\[q:([^\\]]+)\\]");

      return regex.Replace(textToReplaceTokensIn, match =>
      {
        if (match.Groups.Count < 2)
        {
          // malformed quality token
          return "0";
        }

        var qualityIdMatched = match.Groups[1].Value.Trim();

        if (!int.TryParse(qualityIdMatched, out int qualityId))
        {
          return "0";
        }

        return possessesQualities.GetEffectiveQualityLevel(qualityId).ToString();

      });
    }

    /// <summary>
    /// Takes a string containing quality names and returns a string where names have been replaced with ids.
    /// Tokens should be formed like so: [qb: name] or [q: name]
    /// </summary>
    public static string ReplaceQAssocExpressionNamesForIds(this string textToReplaceTokensIn, IQualityRepository qualityRepository, World world)
    {
      // Unlike the evaluation replacers, this throws on an unknown name instead of substituting 0.
      // Null or empty input returns null.
      if (string.IsNullOrEmpty(textToReplaceTokensIn))
      {
        return null;
      }

      // "qb?" matches both q and qb, and the prefix is written back so the token keeps its
      // meaning; e.g. "[qb: Name]" becomes "[qb:12]" when that quality has id 12.
      var regex = new Regex("\\[(qb?):([^\\]]+)\\]");

      return regex.Replace(textToReplaceTokensIn, match =>
      {
        if (match.Groups.Count < 3)
        {
          throw new Exception("malformed quality token in expression");
        }

        var qualityIdMatched = match.Groups[2].Value.Trim();
        var qualityToken = match.Groups[1].Value.Trim();

        var quality = qualityRepository.GetByName(qualityIdMatched);

        if (quality == null)
        {
          throw new Exception("unhandled quality name in expression");
        }

        return "[" + qualityToken + ":" + quality.Id + "]";
      });
    }

    /// <summary>
    /// Takes a string containing quality ids and returns a string where ids have been replaced with names.
    /// Tokens should be formed like so: [qb: 30] or [q: 30]
    /// </summary>
    public static string ReplaceQAssocExpressionIdsForNames(this string textToReplaceTokensIn, IQualityRepository qualityRepository)
    {
      // Null or empty input returns null.
      if (string.IsNullOrEmpty(textToReplaceTokensIn))
      {
        return null;
      }

      var regex = new Regex("\\[(qb?):([^\\]]+)\\]");

      return regex.Replace(textToReplaceTokensIn, match =>
      {
        if (match.Groups.Count < 3)
        {
          throw new Exception("malformed quality token in expression");
        }

        var qualityIdMatched = match.Groups[2].Value.Trim();
        var qualityToken = match.Groups[1].Value.Trim();

        // Throws rather than substituting a placeholder, so a bad id reaches the caller.
        if (!int.TryParse(qualityIdMatched, out int qualityId))
        {
          throw new Exception("invalid id string in expression");
        }

        var quality = qualityRepository.Get(qualityId);

        if (quality == null)
        {
          throw new Exception("unhandled quality id in expression");
        }          

        return "[" + qualityToken + ":" + quality.Name + "]";
      });
    }

	  /// <summary>
    /// Tests the expression for this quality possessor; returns the expression if it can be evaluated, otherwise null.
    /// </summary>
    public static string TestExpression(this string expression, IPossessesQualities qualityPossessor)
    {
      // Evaluates against the possessor and discards the value, rolling any [d:] tokens on the
      // way; an expression that fails to evaluate gives null.
      if (string.IsNullOrEmpty(expression)) return null;
      if (qualityPossessor.TryGetExpressionResultForQualityPossessor(expression) != null) return expression;
      return null;
    }
  }
}
