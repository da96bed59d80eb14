/*
 * Expands bracketed tokens of the form [key:argument] in story text into values drawn from a
 * character's qualities and the generated world. ReplaceDynamicVariableNameTokens rewrites the
 * text through a regex evaluator, while FetchQualityValues returns token-to-value pairs and leaves
 * the text alone. Both send every match through ParseOutDynamicNameToken, which picks a handler by
 * the lower-cased key. Handlers read levels from the character, look up qualities in the quality
 * repository and landmarks in the world data repository. When nothing matches, they return an
 * empty string or leave the token as it was.
 */
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Skyless.Game.Data;


namespace Priderel.Presentation.Formatters
{
    // This class does the work of turning embedded format strings like "[q:Health]" into their equivalents, e.g. "Recovering"
    public class DynamicTokenReplacement : IDynamicTokenReplacement
    {
        /// <summary>
        /// Resolves qvd tokens whose quality part is an id or a name.
        /// </summary>
        private readonly IQualityRepository _qualityRepository;

        /// <summary>
        /// Supplies the current-locomotive quality read for train tokens.
        /// </summary>
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        /// <summary>
        /// Receives a warning when a qvd token names no known quality.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Provides each scene's landmark list, which dir tokens search.
        /// </summary>
        private readonly IWorldDataRepository _worldDataRepository;


        // These match tokens like [q:QualityName] and [qvd:QualityName(VariableName)]
        // Because the tokens are defined between [] but they are a regular expression we have to put \ in front of [
        public const string EMBEDDED_STORY_VALUE_REG_EX = @"\[([^:\]]+):([^\]]+)\]";


        public DynamicTokenReplacement(IQualityRepository qualityRepository, IWellKnownQualityProvider wellKnownQualityProvider, ILogger logger, IWorldDataRepository worldDataRepository)
        {
            _qualityRepository = qualityRepository;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _logger = logger;
            _worldDataRepository = worldDataRepository;
        }

        // Replaces every embedded token with the value that is to be displayed.
        public string ReplaceDynamicVariableNameTokens(string textToReplaceTokensIn,Character character)
        {
            // A new Regex is built on each call from the shared pattern. Each match is replaced as
            // a whole by whatever ParseOutDynamicNameToken returns, so a token with an unknown key
            // stays in the text unchanged.
            var regEx = new Regex(EMBEDDED_STORY_VALUE_REG_EX);
            string textReplaced = string.Empty;            textReplaced = regEx.Replace(textToReplaceTokensIn,      match => { 
               return  ParseOutDynamicNameToken(character,match);
            }     );
            return textReplaced;
        }

         /// <summary>
         /// Group 1 is the text before the colon and group 2 everything up to the closing bracket,
         /// so '[qvd: Wealth(Title) ]' gives key 'qvd' and, after trimming, argument
         /// 'Wealth(Title)'. The key is lower-cased but not trimmed, so '[Q:Health]' is handled
         /// while '[ q:Health]' falls through.
         /// </summary>
         private string ParseOutDynamicNameToken(Character character,Match match)
        {
            var matchContext = match.Captures[0].Value;
            // Starts as the full token text, so a key that no case below handles returns the token
            // unchanged.
            string retVal = matchContext;

            if (match.Groups.Count >= 3)
            {
                string formatstringKey = match.Groups[1].Value;
                string formatKey = match.Groups[2].Value;
                formatKey = formatKey.Trim();
                switch (formatstringKey.ToLower())
                {
                    // Used to get descriptive text, if none then return the level
                    case ("q"):
                        {
                            retVal = GetQualityLevelForToken(character, formatKey);
                            break;
                        }
                    case ("qvd"):
                        {
                            retVal = GetQualityVariableForToken(character, formatKey);
                            break;
                        }
                    case ("df"):
                        {
                            retVal = GetQualityDateForToken(character, formatKey);
                            break;
                        }
                    case ("dl"):
                        {
                            retVal = GetDaysLeftForToken(character, formatKey);
                            break;
                        }

                    case ("dir"):
                        {
                            retVal = GetDirectionForToken(character, formatKey);
                            break;
                        }

                    case ("train"):
                        {
                            retVal = GetPlayerVesselNameForToken(character, formatKey);
                            break;
                        }
                }

            }

            return retVal;
        }

        /// <summary>
        /// Sixteen compass points in clockwise order from north, 22.5 degrees apart.
        /// GetDirectionForToken treats index i as i × 22.5 degrees clockwise, so this order must
        /// stay as it is.
        /// </summary>
        static readonly string[] Directions = new string[]
    {
            "north",  "north-northeast",  "northeast",  "east-northeast", "east",  "east-southeast",  "southeast",  "south-southeast", "south",  "south-southwest",  "southwest",  "west-southwest", "west",  "west-northwest",  "northwest",  "north-northwest"
    };

        /// <summary>
        /// Walks every region, every segment that has a scene, and that scene's landmarks, and
        /// stops at the first landmark whose ID equals the identifier. The result reads like 'X
        /// lies some way to the east of Y', where Y is the region's core scene. If no landmark
        /// matches, it returns 'CAN'T FIND ' plus the identifier.
        /// </summary>
        public string GetDirectionForToken(Character character, string identifier)
        {
            // The cast throws InvalidCastException if the character is not a SkylessCharacter.
            SkylessCharacter sc = (SkylessCharacter)character;
            foreach (var r in sc.GeneratedWorld.Regions)
            {
                foreach (var s in r.SegmentList())
                {
                    if (s.SkylessScene != null)
                    {
                        foreach (var l in _worldDataRepository.GetScene(s.SkylessScene).LandmarkDatas)
                        {
                            if (l.ID == identifier)
                            {
                                // Rotates the landmark's scene-local position by the segment's
                                // rotation about Z before the bearing is chosen.
                                var local = UnityEngine.Quaternion.Euler(0, 0, s.GetRotation()) * l.LocalPosition;

                                // Only a positive dot product can win. A zero-length position
                                // scores 0 against every direction and leaves bestDirection empty.
                                float best = 0;
                                float bestangle = 360f / Directions.Length;
                                string bestDirection = string.Empty;
                                for (int i = 0; i < Directions.Length; i++)
                                {
                                    // Rotates up (0,1) clockwise by i × 22.5 degrees. For example,
                                    // i = 4 gives (1,0), so a landmark at local (1,0) scores a dot
                                    // of 1 and gets 'east'.
                                    var dir = UnityEngine.Quaternion.Euler(0, 0, -bestangle * i) * new UnityEngine.Vector3(0, 1);
                                    var dot = UnityEngine.Vector2.Dot(local.normalized, dir);
                                    if (dot > best)
                                    {
                                        best = dot;
                                        bestDirection = Directions[i];
                                    }
                                }
                                string description = " lies";
                                // Distance words are added only when the parent region has exactly
                                // three segments: ring 1 adds ' some way' and any other ring ' a
                                // long way'.
                                if (s.ParentRegion.Segments.Count == 3)
                                {
                                    description += (s.Position.Ring) == 1 ? " some way" : " a long way";
                                }
                                // The reference point is the scene of the first Core-ring segment
                                // in the landmark's region.
                                var ret = l.Name + description + " to the " + bestDirection + " of " + s.ParentRegion.GetSegmentsForRing(Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums.RingPosition.Core)[0].SkylessScene.Name;
                                return ret;
                            }
                        }
                    }
                }
            }
            return "CAN'T FIND " + identifier;
        }

        /// <summary>
        /// Returns the name of the possession equipped in the current-locomotive quality. If
        /// nothing is equipped or the name is null or empty, it returns 'Locomotive'.
        /// </summary>
        public string GetPlayerVesselNameForToken(Character character, string identifier)
        {
            SkylessCharacter sc = (SkylessCharacter)character;
            string train = string.Empty;
            if (sc.QualitiesPossessedDictionary()[_wellKnownQualityProvider.CurrentLocomotive()].EquippedPossession != null)
            {
                train = sc.QualitiesPossessedDictionary()[_wellKnownQualityProvider.CurrentLocomotive()].EquippedPossession.Name;
            }
            if(string.IsNullOrEmpty(train))
            {
                return "Locomotive";
            }
            return train;
        }

        /// <summary>
        /// Appends an English ordinal suffix; zero and negative numbers come back plain. Values
        /// ending in 11, 12 or 13 take 'th', so 112 gives '112th' while 22 gives '22nd'.
        /// </summary>
        public string AddOrdinal(int num)
        {
            if (num <= 0) return num.ToString();
            switch (num % 100)
            {
                case 11:
                case 12:
                case 13:
                    return num + "th";
            }
            switch (num % 10)
            {
                case 1:
                    return num + "st";
                case 2:
                    return num + "nd";
                case 3:
                    return num + "rd";
                default:
                    return num + "th";
            }
        }

        /// <summary>
        /// Gives how far the named quality's effective level is ahead of the character's 'Date'
        /// level, floored at 0. For example, 40 against 35 gives '5'. Returns an empty string if
        /// the character has no quality with exactly this case-sensitive name.
        /// </summary>
        public string GetDaysLeftForToken(Character character, string identifier)
        {
            string Retval = string.Empty;
            var qp = character.QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality.Name == identifier);
            if (qp != null)
            {
                var remaining = qp.EffectiveLevel - character.GetEffectiveQualityLevel("Date");
                if (remaining < 0)
                {
                    remaining = 0;
                }
                Retval = remaining.ToString();
            }
            return Retval;
        }

        /// <summary>
        /// Reads the timer as a day count on a calendar of twelve 30-day months. For 395: day = 395
        /// % 30 = 5, month = (395 / 30) % 12 = 1, and year = 1906 + 395 / 360 = 1907, which gives
        /// '6th of February, 1907'. The month name follows the current culture.
        /// </summary>
        public string GetdateFromTimerValue(int timer)
        {
            int day = timer % 30;
            int month = (timer / 30) % 12;
            int year = 1906 + timer / (30 * 12);
            // Only the month and year are taken from DateTime. From timer -30 downward, month + 1
            // falls below 1 and the constructor throws ArgumentOutOfRangeException.
            DateTime date = new DateTime(year, month + 1, 1);
            var dateDescription = AddOrdinal(day + 1) + " of " + date.ToString("MMMM, yyyy");
            return dateDescription;
        }

        /// <summary>
        /// Formats the named quality's effective level as a date through GetdateFromTimerValue, or
        /// returns an empty string if the character lacks the quality.
        /// </summary>
        public string GetQualityDateForToken(Character character, string identifier)
        {
            string Retval = string.Empty;
            var qp = character.QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality.Name == identifier);
            if (qp != null)
            {
                Retval = GetdateFromTimerValue(qp.EffectiveLevel);
            }
            return Retval;
        }

        /// <summary>
        /// Takes 'Quality(Variable)' arguments. A quality part that parses as an int is looked up
        /// by id, anything else by name, and the variable is read at the character's effective
        /// level of that quality. A malformed argument returns an empty string, as does an unknown
        /// name after a logged warning.
        /// </summary>
        public string GetQualityVariableForToken(Character character, string identifier)
        {
            var setting = QualityVariableInfo.Parse(identifier);
            if (setting == null)
            {
                return string.Empty;
            }
            int id;
            if (int.TryParse(setting.QualityName, out id))
            {
                var q = _qualityRepository.Get(id);
                return q.GetVariableValueForLevel(setting.VariableName, character.GetEffectiveQualityLevel(q));
            }
            var qBy = _qualityRepository.GetByName(setting.QualityName);
            if (qBy == null)
            {
                _logger.LogWarning("QVD May be spelt incorrectly. Identifier: " + identifier);
                return string.Empty;
            }
            return qBy.GetVariableValueForLevel(setting.VariableName, character.GetEffectiveQualityLevel(qBy));
        }

        /// <summary>
        /// Uses GetDescriptionOrLevel at the possessed quality's effective level. Returns an empty
        /// string if the character has no quality with exactly this name.
        /// </summary>
        public string GetQualityLevelForToken(Character character, string identifier)
        {
            string Retval = string.Empty;

            var qp = character.QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality.Name == identifier);
            if (qp != null)
            {
                Retval = qp.AssociatedQuality.GetDescriptionOrLevel(qp.EffectiveLevel);
            }
            return Retval;
        }



        /// <summary>
        /// Gets the embedded tokens of a text together with the values they are to be replaced with.
        /// </summary>
        /// <param name="eventDescription">the event input text</param>
        /// <returns>a dictionary from each distinct token to its formatted value</returns>
        public Dictionary<string, string> FetchQualityValues(Character character,string eventDescription)
        {
            var regEx = new Regex(EMBEDDED_STORY_VALUE_REG_EX);

            var matches = regEx.Matches(eventDescription).Cast<Match>();
            // Each token occurrence is paired with its replacement. Distinct removes repeated
            // identical pairs so that ToDictionary, which throws on duplicate keys, sees each
            // token only once.
            var retVal = (from match in matches
                          select new KeyValuePair<string, string>(match.Value, ParseOutDynamicNameToken(character, match))).Distinct().ToDictionary(x => x.Key, x => x.Value);

            return retVal;
        }
    }
}
