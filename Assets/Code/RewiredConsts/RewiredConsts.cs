/*
 * Integer ids for Rewired input actions, categories and controller layouts, so code can refer to
 * them by name and not by literal numbers.
 */
using Rewired.Dev;

namespace RewiredConsts
{
    /// <summary>
    /// The ids are not contiguous: 0, 1, 2, 3, 5, 7, 8, 10, 11, 13 and 16 are used, so a new action
    /// cannot be assumed to take the number after the last field.
    /// </summary>
    public static class Action
    {
        /// <summary>
        /// Because these are const, their values are copied into calling code at compile time, so
        /// changing one means rebuilding every caller.
        /// </summary>
        [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move Horizontal")]
        public const int Move_Horizontal = 0;
        [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move Vertical")]
        public const int Move_Vertical = 1;
        [ActionIdFieldInfo(categoryName = "Default", friendlyName = "LateralThrustRight")]
        public const int LateralThrustRight = 10;
        [ActionIdFieldInfo(categoryName = "Default", friendlyName = "LateralThrustLeft")]
        public const int LateralThrustLeft = 11;
        [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Cruise Control")]
        public const int Cruise = 16;
        [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Open Chart")]
        public const int Chart = 2;
        [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Engage Scout")]
        public const int Scout = 3;
        [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Pause or resume")]
        public const int Pause = 5;
        [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Engage primary weapon")]
        public const int Fire1 = 7;
        [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Engage secondary weapon")]
        public const int Fire2 = 8;
        [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Open Debug")]
        public const int Debug = 13;
    }

    /// <summary>
    /// Only the Default category exists, with id 0, which matches the categoryName on every Action
    /// field above.
    /// </summary>
    public static class Category
    {
        public const int Default = 0;
    }

    /// <summary>
    /// Each controller type has only a Default layout with id 0; the nested classes keep these
    /// equal ids apart by controller type.
    /// </summary>
    public static class Layout
    {
        public static class CustomController
        {
            public const int Default = 0;
        }

        public static class Joystick
        {
            public const int Default = 0;
        }

        public static class Keyboard
        {
            public const int Default = 0;
        }

        public static class Mouse
        {
            public const int Default = 0;
        }
    }
}
