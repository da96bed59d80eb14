using System;
using System.ComponentModel;
using System.Reflection;

namespace Skyless.Assets.Code.Skyless.UI.Enums
{
    /// <summary>
    /// Each tier's experience reward is kept as a number in its Description text.
    /// </summary>
    public class AgentTierReward
    {
        #region Tunables

        [Description("Interaction")]
        public enum Type
        {
            [Description("57")]
            Tier1Exp57 = 1,
            [Description("114")]
            Tier2Exp114 = 2,
            [Description("171")]
            Tier3Exp171 = 3,
            [Description("229")]
            Tier4Exp229 = 4,
            [Description("286")]
            Tier5Exp286 = 5,
            [Description("343")]

            Tier6Exp343 = 6,
            [Description("400")]
            Tier7Exp400 = 7,
        }

        #endregion
        
        /// <summary>
        /// Parses the Description of a named member as its experience, e.g. Tier3Exp171 gives 171.
        /// A member without a Description gives 57. Int32.Parse throws if the text is not numeric.
        /// </summary>
        public static int GetRewardExperience(Enum e)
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

            //if it is there then parse the description as the experience
            if (descriptionAttr != null)
            {
                return Int32.Parse(descriptionAttr.Description);
            }
            //Default return
            return 57;
        }
    }
}
