using System;
using System.ComponentModel;
using System.Linq;

namespace Priderel.Interfaces.Enums
{
	/// <summary>
	/// Values are neither in name order nor contiguous. C# silently accepts two members with the
	/// same value, and ToString then returns either name, so check a new value is unused before
	/// adding it.
	/// </summary>
	public enum Category
	{
        Academic = 16000,
        /// <summary>
        /// Accomplishments are permanent things which you show off at Port Your Story.
        /// Accomplishments normally emerge from an Instanced story
        /// </summary>
        Accomplishment = 5050,
        Acquaintance = 5025,
        Advantage = 160,
        Affiliation = 13000,
        Ambition = 7000,
        Avatar = 39000,
        BasicAbility = 1000,
        Boots = 105,
		Cartography = 17000,
		Circumstance = 37000,
        Clothing = 107,
        Club = 12000,
        Companion = 106,
        /// <summary>
        /// Designed to occupy the "companion" slot in battlefield encounters,
        /// where they will inflict damage per round on the reacher's foe
        /// </summary>
        ConstantCompanion = 11000,
        Contacts = 6000,
        Contraband = 18000,
		Curiosity = 150,
        Currency = 1,
        Destiny = 60000,
        Document = 170,
        /// <summary>
        /// A crucially important Dream - essentially an intelligence dossier on a Session's opponent
        /// </summary>
        Dreams = 5002,
        Elder = 19000,
        Gloves = 104,
        Goods = 200,
        GreatGame = 70001,      // For use in the Falstaff codebase
        Hat = 103,
        HomeComfort = 15000,
        Infernal = 20000,
        Influence = 21000,
        Intrigue = 5001,
        Key = 45000,
		Knowledge = 50000,
		Legal = 29000,
        Literature = 22000,
        Lodgings = 22500,
		Luminosity = 23000,
        MajorLateral = 34000,
        Menace = 5500,
        MinorLateral = 36000,
        /// <summary>
        /// Values 70000 to 70009 are taken by Modfier, GreatGame, ZeeTreasures, Sustenance and
        /// Bridge through Scout. The next free value in that range is 70010.
        /// </summary>
        Modfier = 70000,
        Mysteries = 24000,
		Nostalgia = 25000,
        Objective = 40000,
        Profession = 3000,
        Progress = 5200,
        Quest = 35000,
        Quirk = 5004,
        /// <summary>
        /// This category of quality is for details on how to make clothes.  For example, "OntologicalShim" says "If you've got this, you can make red velvet bustles".
        /// </summary>
        RagTrade = 26000,
        Ratness = 27000,
        /// <summary>
        /// Reputations mean how people beyond one's acquaintances feel about you.  If it's usually expressed as "[quality name] amongst [a group and it's members]", it's a reputation.
        /// </summary>
        Reputation = 5003,
        Route = 8000,
        Rubbery = 32000,
        Rumour = 28000,
        Sustenance = 70003,
        Seasonal = 9000,
        Ship = 10000,
        SidebarAbility = 33000,
        SpecificAbility = 2000,
        Story = 5000,
        /// <summary>
        /// For use with the Earthcake Timer
        /// </summary>
        Timer = 13999,
        Transportation = 14000,
        /// <summary>
        /// Unspecified is 0, so an unset category reads as Unspecified, not Currency at 1.
        /// </summary>
        Unspecified = 0,
        /// <summary>
        /// Ventures are "time to kill" qualities, used to stop storylets from giving the same rewards - like story maniplulation challenges, or searching for ships.  Typically curiosity levels are kept low for thingswhich use Ventures.
        /// </summary>
        Venture = 5100,
        /// <summary>
        /// Values 101 to 107 hold Weapon, Hat, Gloves, Boots, Companion and Clothing; 102 is not
        /// taken.
        /// </summary>
        Weapon = 101,
        WildWords = 30000,
        Wines = 31000,
        Hidden = 6661,
        Randomizer = 6662,
        ZeeTreasures = 70002,
        Bridge = 70004,
        Plating = 70005,
        Auxiliary = 70006,
        SmallWeapon = 70007,
        LargeWeapon = 70008,
        Scout = 70009
    }
}
