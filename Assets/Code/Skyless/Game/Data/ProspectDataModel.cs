/*
 * Serializable record of one prospect: its setting, id, timer value, acceptance flag, remaining
 * demand and whether it is a smuggling prospect.
 */
using System;
using Priderel.Core;
using Newtonsoft.Json;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    [Serializable]
    public class ProspectDataModel
    {
        
            public ProspectDataModel(int prospectId ,Prospect prospect, int dateTime, Setting setting, bool accepted, int demand, bool smugglingProspect)
            {
                 Setting = setting;
                 //Destination Setting is here for legacy support , it is set to null and can be removed on the next version.
                 DestinationSetting = null;
                 ProspectId = prospectId;
                 Prospect = prospect;
                 DateTimer = dateTime;
                 Accepted = accepted;
                 DemandLeft = demand;
                 SmugglingProspect = smugglingProspect;
            }

            public Setting Setting;
            public Setting DestinationSetting;
            public int ProspectId;
            /// <summary>
            /// Skipped by Json.NET, so a save keeps ProspectId but not the Prospect object itself.
            /// </summary>
            [JsonIgnore] public Prospect Prospect;
            public int DateTimer;
            public bool Accepted;
            public int DemandLeft;
            public bool SmugglingProspect;
    }
}
