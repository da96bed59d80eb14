/*
 * One serializable row of the level table, stored inside the asset's array.
 */
using System;

namespace Skyless.Assets.Code.Skyless.Game.Config
{
    [Serializable]
    public class LevelProperties
    {
        public int Stature;
        public int ExpRequired;
        public int TotalExpRequired;
        public int ExpOnDeath;
    }
}
