/*
 * Declares tutorial tracking: checking whether a tutorial id should be displayed, marking
 * tutorials read, listing the seen ones and resetting them, and update hooks fed by a terror
 * effect, scouting, first port visits and the controller service's panels. Init is a member of its
 * own, apart from construction.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using static Skyless.Assets.Code.Skyless.Procgen.NodeZone;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface ITutorialService
    {
        void CheckIfTutorialShouldFire();
        bool ShouldDisplayTutorial(int tutorialId);
        void MarkTutorialAsRead(Tutorial tut);
        List<Tutorial> ReturnSeenTutorials();
        void ResetTutorials();
        void HideTutorialPopup();
        void UpdateTerrorEffect(ETerrorEffect terrorEffect);
        void ScoutUpdate(int i);
        void UpdateFirstTimePort();
        void Init();
        void PanelsUpdate(IControllerService controllerService);
    }
}
