/*
 * Replaces bracketed control tokens in text with sprite tags naming the key currently bound to
 * each control, looked up through the player input's readable key names.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;

namespace Skyless.Assets.Code.Skyless.Game.Helpers
{
    public static class InputHelper
    {
        /// <summary>
        /// Token lookup is case-sensitive, so "[interact]" would not match "[Interact]". Forward
        /// and backward share the Vertical control, and left and right share Horizontal, so each
        /// pair shows the same key.
        /// </summary>
        static readonly Dictionary<string, ControlOption> _inputs = new Dictionary<string, ControlOption>()
        {
            {"[Interact]", ControlOption.Interact},
            {"[scout]", ControlOption.Scout},
            {"[fire1]", ControlOption.Fire1},
            {"[fire2]", ControlOption.Fire2},
            {"[forward]", ControlOption.Vertical},
            {"[backward]", ControlOption.Vertical},
            {"[left]", ControlOption.Horizontal},
            {"[right]", ControlOption.Horizontal},
            {"[thrust left]", ControlOption.LateralThrustLeft},
            {"[thrust right]", ControlOption.LateralThrustRight},
            {"[cruise]", ControlOption.Cruise},
        };

        /// <summary>
        /// Runs one Replace per dictionary entry over the whole string. A token with no match
        /// leaves the text unchanged, and a token that appears several times is replaced
        /// everywhere.
        /// </summary>
        public static string ReplaceInputTokens(this string content, IPlayerInput input, bool gamepadActive)
        {
            foreach(var item in _inputs)
            {
                content = content.Replace(item.Key, GetKeyDescription(input.ReturnReadableKeyname(item.Value), gamepadActive));
            }
            
            return content;
        }

        /// <summary>
        /// Example: a readable name of "E" becomes &lt;sprite name="key_e"&gt;, with the name
        /// lowercased so it matches the sprite naming.
        /// </summary>
        private static string GetKeyDescription(string key, bool gamepadActive)
        {
            if (gamepadActive)
                return "<sprite name=\"key_"+key.ToLower()+"\">";
            
            return "<sprite name=\"key_"+key.ToLower()+"\">";
        }
    }
}
