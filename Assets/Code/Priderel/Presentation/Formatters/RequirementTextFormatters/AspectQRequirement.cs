/*
 * Builds a prompt asking for a Status or Item with at least the given level of a quality, with
 * markup tags around the name and the level.
 */
using Priderel.Core;

namespace Priderel.Presentation.Formatters.RequirementTextFormatters
{
    public static class AspectQRequirement
    {
        public static string DescribeAspectRequirement(Quality quality, int minLevel)
        {
            return "Select a Status or Item with at least: " + "[q-name]" + quality.Name + "[/q-name]" +
                   "[em]" + " (" + minLevel + ")" + "[/em]";
        }
    }
}
