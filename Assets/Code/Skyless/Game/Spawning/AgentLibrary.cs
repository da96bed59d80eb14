/*
 * ScriptableObject list of Agent assets. Its own Notes say game logic does not read it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    public class AgentLibrary : ScriptableObject
    {
        public List<Agent> Agents;

        public string Notes =
            "This library is not used by game logic, it's just a place to hold Agents";
    }

}
