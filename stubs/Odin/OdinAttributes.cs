// Stand-in for Sirenix Odin Inspector's attributes (an editor add-on that can't be had here): they only mark members for the inspector.
using System;

namespace Sirenix.OdinInspector
{
    public enum InfoMessageType { None, Info, Warning, Error }

    public enum InlineEditorModes { GUIOnly, GUIAndHeader, GUIAndPreview, SmallPreview, LargePreview, FullEditor }

    /// <summary>
    /// Every attribute here drops its constructor arguments and has no properties, so nothing can
    /// read back a tab, condition, label or width, unlike Odin's attributes, which keep them for
    /// the inspector to draw from.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public abstract class OdinMarkAttribute : Attribute { }

    public sealed class TabGroupAttribute : OdinMarkAttribute { public TabGroupAttribute(string tab) { } }
    public sealed class BoxGroupAttribute : OdinMarkAttribute { public BoxGroupAttribute(string group) { } }
    public sealed class TitleGroupAttribute : OdinMarkAttribute { public TitleGroupAttribute(string title) { } }
    public sealed class ButtonGroupAttribute : OdinMarkAttribute { public ButtonGroupAttribute(string group) { } }
    public sealed class HorizontalGroupAttribute : OdinMarkAttribute { public HorizontalGroupAttribute(string group, float width) { } }
    public sealed class ReadOnlyAttribute : OdinMarkAttribute { }
    public sealed class DisplayAsStringAttribute : OdinMarkAttribute { }
    public sealed class RequiredAttribute : OdinMarkAttribute { }
    public sealed class TitleAttribute : OdinMarkAttribute { public TitleAttribute(string title) { } }
    public sealed class LabelWidthAttribute : OdinMarkAttribute { public LabelWidthAttribute(float width) { } }
    public sealed class ValueDropdownAttribute : OdinMarkAttribute { public ValueDropdownAttribute(string valuesGetter) { } }
    public sealed class MinMaxSliderAttribute : OdinMarkAttribute { public MinMaxSliderAttribute(float min, float max) { } }
    public sealed class InlineButtonAttribute : OdinMarkAttribute { public InlineButtonAttribute(string action, string label) { } }

    public sealed class InlineEditorAttribute : OdinMarkAttribute
    {
        public InlineEditorAttribute() { }
        public InlineEditorAttribute(InlineEditorModes mode) { }
    }

    public sealed class ShowIfAttribute : OdinMarkAttribute
    {
        public ShowIfAttribute(string condition) { }
        public ShowIfAttribute(string condition, bool animate) { }
    }

    public sealed class HideIfAttribute : OdinMarkAttribute
    {
        public HideIfAttribute(string condition, bool animate = true) { }
        public HideIfAttribute(string condition, object value, bool animate = true) { }
    }

    public sealed class InfoBoxAttribute : OdinMarkAttribute
    {
        public InfoBoxAttribute(string message, InfoMessageType type = InfoMessageType.Info, string visibleIf = null) { }
    }

    public sealed class ValidateInputAttribute : OdinMarkAttribute
    {
        public ValidateInputAttribute(string condition, string message, InfoMessageType type) { }
    }

    public sealed class ButtonAttribute : OdinMarkAttribute
    {
        public ButtonAttribute() { }
        public ButtonAttribute(string name) { }
    }
}

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class OdinSerializeAttribute : Attribute { }
}
