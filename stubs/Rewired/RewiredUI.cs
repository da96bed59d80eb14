// Stand-in for Rewired's Unity UI pieces: the input module (Rewired.Integration.UnityUI), Control Mapper's button and
// toggle (Rewired.UI.ControlMapper, with their auto-navigation switches) and the attribute on generated action ids
// (Rewired.Dev).
using System;

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : UnityEngine.EventSystems.BaseInputModule
    {
        public bool allowMouseInput { get; set; } = true;
    }
}

namespace Rewired.UI.ControlMapper
{
    public class CustomButton : UnityEngine.UI.Button
    {
        public bool autoNavUp { get; set; } = true;

        public bool autoNavDown { get; set; } = true;

        public bool autoNavLeft { get; set; } = true;

        public bool autoNavRight { get; set; } = true;
    }

    public class CustomToggle : UnityEngine.UI.Toggle
    {
        public bool autoNavUp { get; set; } = true;

        public bool autoNavRight { get; set; } = true;
    }
}

namespace Rewired.Dev
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfoAttribute : Attribute
    {
        public string categoryName { get; set; }

        public string friendlyName { get; set; }
    }
}
