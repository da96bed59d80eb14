/*
 * Helpers that turn raw action ids into ControlOption values, tell axes from buttons and list
 * every defined option.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Skyless.Assets.Code.Skyless.Game.PlayerInput
{
    public static class ControlOptionExtensions
    {
        /// <summary>
        /// This is a plain cast with no range check, so an id such as 5 yields an unnamed
        /// ControlOption value.
        /// </summary>
        public static ControlOption ToOption(this int optionInt)
        {
            return (ControlOption) optionInt;
        }
        
        /// <summary>
        /// Only Horizontal and Vertical count as axes.
        /// </summary>
        public static bool IsAxis(this ControlOption controlOption)
        {
            return new[]
            {ControlOption.Horizontal, ControlOption.Vertical}.Contains(controlOption);
        }

        public static IEnumerable<ControlOption> AsEnumerable()
        {
            return (IEnumerable<ControlOption>) Enum.GetValues(typeof(ControlOption));
        }
    }
}
