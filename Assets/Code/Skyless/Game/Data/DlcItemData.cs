/*
 * Serializable holder for one DLC item's name.
 */
using System;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    [Serializable]
    public class DlcItemData
    {
        public DlcItemData(string name)
        {
            Name = name;
        }

        public string Name;
    }
}
