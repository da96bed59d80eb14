using System;
using System.ComponentModel;
using System.Reflection;

namespace Skyless.Assets.Code.Skyless.UI.Enums
{
    /// <summary>
    /// Interaction kinds whose Description holds the label shown to the player.
    /// </summary>
    public class DiscoveryInteraction
    {

        #region Tunables

        [Description("Interaction")]
        public enum Type
        {
            [Description("Interact")]
            Interact,
            [Description("Loot")]
            Loot,
            [Description("Break Open")]
            BreakOpen,
            [Description("Smash through")]
            SmashThrough,
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the Description text, e.g. BreakOpen gives "Break Open", or the member name if
        /// there is none. Because it reflects on the value's actual type, it works for any enum.
        /// </summary>
        public static string GetHumanReadableName(Enum e)
        {
            //Gets the name of the enum
            string enumName = e.ToString();

            //Gets the type
            System.Type type = e.GetType();
            //Gets the field info
            FieldInfo fi = type.GetField(enumName);

            //get the attribute
            var attr = Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

            //cast it as an attribute
            var descriptionAttr = attr as DescriptionAttribute;

            //if it is not there then return ToString, otherwise returns description
            if (descriptionAttr != null)
            {
                return descriptionAttr.Description;
            }
            else
            {
                return enumName;
            }
        }

        #endregion
    }
}
