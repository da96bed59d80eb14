/*
 * Provides a ScriptableObject asset of inspector-assigned sprites for the four highway qualities
 * and two goods. These are exposed through the interface properties and a string lookup.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Providers
{
    public class WellKnownSpriteProvider : ScriptableObject, IWellKnownSpriteProvider
    {
        [Header("Highway Qualities")]
        public Sprite Iron;
        public Sprite Mirrors;
        public Sprite Veils;
        public Sprite Hearts;

        [Header("Goods")]
        public Sprite Sovereigns;
        public Sprite Bank;

        Sprite IWellKnownSpriteProvider.Iron => Iron;
        Sprite IWellKnownSpriteProvider.Mirrors => Mirrors;
        Sprite IWellKnownSpriteProvider.Veils => Veils;
        Sprite IWellKnownSpriteProvider.Hearts => Hearts;
        /// <summary>
        /// The interface member keeps its own spelling and returns the Sovereigns sprite.
        /// </summary>
        Sprite IWellKnownSpriteProvider.Sovcereigns => Sovereigns;
        Sprite IWellKnownSpriteProvider.Bank => Bank;

        /// <summary>
        /// Exact, case-sensitive match on the four highway quality names only. Sovereigns, Bank and
        /// any other string return null, so callers must handle a missing sprite.
        /// </summary>
        public Sprite GetByName(string name)
        {
            if (name == "Iron")
                return Iron;
            if (name == "Mirrors")
                return Mirrors;
            if (name == "Veils")
                return Veils;
            if (name == "Hearts")
                return Hearts;

            return null;
        }
    }
}
