/*
 * Copies a setting's name, turn length, action cap, card cap and exhaustion threshold into a
 * display object, exactly as they are, with no checks or conversion.
 */
using Priderel.Core;

namespace Priderel.Presentation.PresentationData
{
    public class SettingPresentation : EntityPresentation
    {
        public SettingPresentation(Setting setting)
            : base(setting)
        {
            this.Name = setting.Name;
            this.TurnLengthSeconds = setting.TurnLengthSeconds;
            this.MaxActionsAllowed = setting.MaxActionsAllowed;
            this.MaxCardsAllowed = setting.MaxCardsAllowed;
            this.ActionsInPeriodBeforeExhaustion = setting.ActionsInPeriodBeforeExhaustion;
        }

        public string Name { get; set; }
        public int TurnLengthSeconds { get; set; }
        public int MaxActionsAllowed { get; set; }
        public int MaxCardsAllowed { get; set; }
        public int ActionsInPeriodBeforeExhaustion { get; set; }
    }
}
