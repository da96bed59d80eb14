/*
 * Reads, edits and rewrites text that holds level descriptions: texts tagged with the level at
 * which each one starts to apply, either as one list or as named variables that each hold such a
 * list. Two encodings are read, an old one such as "0|Poor~10|Good" and JSON such as
 * {"0":"Poor","10":"Good"}, and the first character decides which parser is used. Each edit parses
 * the text, changes the parsed list or dictionary and writes it back through
 * FormatAndSerializeToJson, so edited text comes out as JSON whatever went in. Lookups pick the
 * entry with the highest start level at or below the requested level.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Priderel.Core.ExtensionMethods
{
    public static class QualityDescriptionHelper
    {
        /// <summary>
        /// With "0|Poor~10|Good", level 12 gives Good, level 5 gives Poor, and level -1 matches no
        /// entry, so default(T) is returned.
        /// </summary>
        public static T GetQualityDescription<T>(string descriptionLevelText, int level) where T : QualityDescription, new()
        {
            var descriptionLevelsForOldFormat = GetLevelDescriptions<T>(descriptionLevelText);

            var appropriateDescriptionLevel = descriptionLevelsForOldFormat.Where(x => level >= x.DescriptionStartsAt)
                .OrderByDescending(x => x.DescriptionStartsAt);

            return appropriateDescriptionLevel.FirstOrDefault();
        }

        /// <summary>
        /// Drops each entry that matches both the start level and the description, with a null
        /// description compared as an empty string, then writes the rest as JSON.
        /// </summary>
        public static string RemoveLevelDescriptionFromLevelDescriptions<T>(string levelDescriptionText, T qualityDescription) where T : QualityDescription, new()
        {
            var levelDescriptions = GetLevelDescriptions<T>(levelDescriptionText);
            return GetLevelDescriptionText(levelDescriptions.Where(
                    x =>
                        !(x.Description == (qualityDescription.Description ?? string.Empty) &&
                          x.DescriptionStartsAt == qualityDescription.DescriptionStartsAt)));
        }

        /// <summary>
        /// The serializer keeps only the first entry for each start level, so an added entry at a
        /// level already present does not reach the output.
        /// </summary>
        public static string AddLevelDescription<T>(string levelDescriptionText, T qualityDescription) where T : QualityDescription, new()
        {
            var levelDescriptions = GetLevelDescriptions<T>(levelDescriptionText).ToList();
            levelDescriptions.Add(qualityDescription);
            return GetLevelDescriptionText(levelDescriptions);
        }

        public static string GetLevelDescriptionText<T>(IEnumerable<T> levelDescriptions) where T : QualityDescription, new()
        {
            var dic = FormatAndSerializeToJson(levelDescriptions);
            return dic;
        }

        /// <summary>
        /// Returns an empty string when the variable is absent or none of its entries starts at or
        /// below level.
        /// </summary>
        public static string GetVariableValue(string variableDescriptionsText, string variableName, int level)
        {
            var variableDescriptions = GetVariableDescriptions(variableDescriptionsText);

            if(!variableDescriptions.ContainsKey(variableName))
            {
                return string.Empty;
            }

            var descriptions = variableDescriptions[variableName];

            var applicableLevels = descriptions.Where(x => level >= x.DescriptionStartsAt)
                .OrderByDescending(x => x.DescriptionStartsAt).Select(x=>x.Description).FirstOrDefault() ?? string.Empty;

            return applicableLevels;
        }

        public static string RemoveVariableValue(string variableDescriptionText, string variableName, int level)
        {
            var variableDescriptions = GetVariableDescriptions(variableDescriptionText);

            // The filter runs only when some entry starts at another level, so the list is never
            // left empty; a variable whose entries all start at level is written back unchanged.
            if (variableDescriptions.ContainsKey(variableName) && variableDescriptions[variableName].Any(x => x.DescriptionStartsAt != level))
            {
                variableDescriptions[variableName] =
                    variableDescriptions[variableName].Where(x =>
                        x.DescriptionStartsAt != level);
            }

            return FormatAndSerializeToJson(variableDescriptions);

        }

        /// <summary>
        /// Any entry at that level is removed before the new one is appended, so this both inserts
        /// and replaces. An unknown variable name leaves the data as it was, only re-serialized.
        /// </summary>
        public static string AddVariableValue(string variableDescriptionText, string variableName, int level, string variableValue)
        {
            var variableDescriptions = GetVariableDescriptions(variableDescriptionText);

            if (!variableDescriptions.ContainsKey(variableName))
            {
                return FormatAndSerializeToJson(variableDescriptions);
            }

            var descriptionList = variableDescriptions[variableName].Where(x =>
                x.DescriptionStartsAt != level).ToList();

            descriptionList.Add(new QualityVariableDescription(){DescriptionStartsAt = level, Description = variableValue});
            variableDescriptions[variableName] = descriptionList;

            return FormatAndSerializeToJson(variableDescriptions);
        }

        public static string AddVariable(string variableDescriptionText, string variableName)
        {
            // An empty name returns the input text as it is, without re-serializing it.
            if (string.IsNullOrEmpty(variableName))
            {
                return variableDescriptionText;
            }

            var variableDescriptions = GetVariableDescriptions(variableDescriptionText);

            if (variableDescriptions.ContainsKey(variableName))
            {
                return FormatAndSerializeToJson(variableDescriptions);
            }

            // A new variable starts with one entry at level 0 whose text is the variable name
            // itself.
            var defaultDescriptionList = new List<QualityVariableDescription>()
                                         {
                                             new QualityVariableDescription()
                                             {
                                                 Description = variableName,
                                                 DescriptionStartsAt = 0
                                             }
                                         };

            variableDescriptions.Add(variableName, defaultDescriptionList);

            return FormatAndSerializeToJson(variableDescriptions);
        }

        public static string RemoveVariable(string variableDescriptionText, string variableName)
        {
            var variableDescriptions = GetVariableDescriptions(variableDescriptionText);

            if (variableDescriptions.ContainsKey(variableName))
            {
                variableDescriptions.Remove(variableName);
            }

            return FormatAndSerializeToJson(variableDescriptions);
        }

        

        public static Dictionary<string, IEnumerable<QualityVariableDescription>> GetVariableDescriptions(string variableDescriptionText)
        {
            // Empty text and "{}" give an empty dictionary.
            if (string.IsNullOrEmpty(variableDescriptionText) || variableDescriptionText == "{}")
            {
                return new Dictionary<string, IEnumerable<QualityVariableDescription>>();
            }

            var deserializeObject = JsonConvert.DeserializeObject<Dictionary<string, object>>(variableDescriptionText);

            var variables = new Dictionary<string, IEnumerable<QualityVariableDescription>>();

            // The encoding is judged from the value of the key that sorts first. In the old
            // encoding each value is a string such as "0|Poor" that starts with a digit; in JSON
            // each value is a nested object whose text starts with '{'. So {"Wealth":"0|Poor"}
            // takes the first branch and {"Wealth":{"0":"Poor"}} the second.
            if (char.IsDigit(deserializeObject.OrderBy(x=>x.Key).First().Value.ToString()[0]))
            {
                foreach (var desc in deserializeObject)
                {
                    variables.Add(desc.Key,
                        GetLevelDescriptions<QualityVariableDescription>(desc.Value as string));
                }
            }
            else
            {
                variables = DeserialiseAndFormatFromJsonForOld(variableDescriptionText);
            }



            return variables;
        }

        public static IEnumerable<T> GetLevelDescriptions<T>(string levelDescriptionText) where T : QualityDescription, new()
        {
            if (string.IsNullOrEmpty(levelDescriptionText))
            {
                return new List<T>();
            }

            // Old-format text begins with the start level of its first entry; any other non-empty
            // text is parsed as a JSON object.
            if (char.IsDigit(levelDescriptionText[0]))
            {
                return GetLevelDescriptionsForOldFormat<T>(levelDescriptionText);
            }

            return DeserialiseAndFormatFromJson<T>(levelDescriptionText);
        }

        /// <summary>
        /// Lazy iterator: parsing happens only when the result is enumerated, and each enumeration
        /// parses again and builds new objects.
        /// </summary>
        public static IEnumerable<T> GetLevelDescriptionsForOldFormat<T>(string levelDescriptionText) where T : QualityDescription, new()
        {
            if (string.IsNullOrEmpty(levelDescriptionText))
            {
                yield break;
            }

            var levels = levelDescriptionText.Split('~');
            // Pieces without a '|' are skipped. Only the first two parts of a split are used, so
            // "5|a|b" yields level 5 with text "a", and "x|a" is skipped because x is not an
            // integer.
            foreach (var levelsplit in levels.Where(level => level.Contains('|'.ToString())).Select(level => level.Split('|')))
            {
                int descriptionStartsAt;

                if (int.TryParse(levelsplit[0], out descriptionStartsAt))
                {
                    var qualityDescription = new T()
                                                {
                                                    Description = levelsplit[1],
                                                    DescriptionStartsAt = descriptionStartsAt
                                                };

                    yield return qualityDescription;
                }
            }
        }

        public static string GetLevelDescriptionForOldFormatAsString<T>(IEnumerable<T> levelDescriptions) where T : QualityDescription, new()
        {
            // The entries (0,Poor) and (10,Good) become "0|Poor~10|Good".
            return string.Join('~'.ToString(), levelDescriptions.Select(x => x.DescriptionStartsAt + "|" + x.Description).ToArray());
        }

        public static string ConvertOldFormatDescriptionStringToNewFormatString<T>(string levelDescriptionText) where T : QualityDescription, new()
        {
            // Reads only the old encoding; JSON input has no '|' pieces, so it yields no entries
            // and an empty string.
            var oldFormatLevelDescriptions = GetLevelDescriptionsForOldFormat<T>(levelDescriptionText);
            var dic = FormatAndSerializeToJson(oldFormatLevelDescriptions);
            return dic;
        }

        public static string ConvertOldFormatQualityVariableDescriptionStringToNewFormatString(string variableDescriptionText)
        {
            var variableDescriptions = GetVariableDescriptions(variableDescriptionText);
            var dic = FormatAndSerializeToJson(variableDescriptions);

            return dic;
        }

        /// <summary>
        /// Returns null rather than an empty string for empty input. Either encoding is read, so
        /// old-format input comes back unchanged in form.
        /// </summary>
        public static string ConvertNewFormatDescriptionStringToOldFormatString<T>(string levelDescriptionText) where T : QualityDescription, new()
        {
            if (string.IsNullOrEmpty(levelDescriptionText))
            {
                return null;
            }


            var oldFormatLevelDescriptions = GetLevelDescriptions<T>(levelDescriptionText);
            var dic = GetLevelDescriptionForOldFormatAsString(oldFormatLevelDescriptions);
            return dic;

        }


        /// <summary>
        /// Keeps the outer JSON object but writes each variable's entries as an old-format string,
        /// e.g. {"Wealth":"0|Poor~10|Rich"}, which GetVariableDescriptions reads back through its
        /// digit branch.
        /// </summary>
        public static string ConvertNewFormatQualityVariableDescriptionStringToOldFormatString(string levelDescriptionText)
        {
            if (string.IsNullOrEmpty(levelDescriptionText))
            {
                return null;
            }


            var variableDescriptions = GetVariableDescriptions(levelDescriptionText);
            var dic = FormatAndConvertToJsonFromNewToOld(variableDescriptions);
            return dic;
        }

        static string FormatAndConvertToJsonFromNewToOld(Dictionary<string, IEnumerable<QualityVariableDescription>> newFormatAsObject)
        {
            var dicOfItems = newFormatAsObject.ToDictionary(x => x.Key, x => GetLevelDescriptionForOldFormatAsString(x.Value));
            string json = JsonConvert.SerializeObject(dicOfItems);
            return json;
        }

        /// <summary>
        /// Writes each variable as an object keyed by start level, e.g. {"Wealth":{"0":"Poor"}}.
        /// Two entries of one variable with the same start level make ToDictionary throw. No
        /// variables at all serialize to "{}", which is returned as an empty string.
        /// </summary>
        static string FormatAndSerializeToJson(Dictionary<string, IEnumerable<QualityVariableDescription>> oldFormatAsObject)
        {
            var dicOfItems = oldFormatAsObject.ToDictionary(x => x.Key,
                x => x.Value.ToDictionary(y => y.DescriptionStartsAt, y => y.Description));

            string json = JsonConvert.SerializeObject(dicOfItems);

            return json == "{}" ? string.Empty : json;
        }

        static string FormatAndSerializeToJson<T>(IEnumerable<T> oldFormatAsObject) where T : QualityDescription, new()
        {

            var newFormatAsObject = new Dictionary<int, string>();
            // The Where predicate runs item by item while the loop adds keys, so it sees earlier
            // additions and only the first description for each start level is kept.
            foreach (var item in oldFormatAsObject.ToList().Where(item => !newFormatAsObject.ContainsKey(item.DescriptionStartsAt)))
            {
                newFormatAsObject.Add(item.DescriptionStartsAt, item.Description);
            }

            string json = JsonConvert.SerializeObject(newFormatAsObject);

            return json == "{}" ? string.Empty : json;
        }



        public static List<T> DeserialiseAndFormatFromJson<T>(string json) where T : QualityDescription, new()
        {
            // Newtonsoft converts the JSON object's string keys to int, so every key must be an
            // integer.
            var dict = JsonConvert.DeserializeObject<Dictionary<int, string>>(json);
            var keyValuePairs = dict.Select(x => new T() {DescriptionStartsAt = x.Key, Description = x.Value});

            return keyValuePairs.ToList();
        }

        public static Dictionary<string, IEnumerable<QualityVariableDescription>> DeserialiseAndFormatFromJsonForOld(string newFormatAsJson)
        {
            // Each value is a deferred Select, so every enumeration creates new
            // QualityVariableDescription objects.
            var dict = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<int, string>>>(newFormatAsJson);

            var keyValuePairs = dict.ToDictionary(x => x.Key, x => x.Value.Select(y=> new QualityVariableDescription(){Description = y.Value, DescriptionStartsAt = y.Key}));

            return keyValuePairs;
        }
    }
}
