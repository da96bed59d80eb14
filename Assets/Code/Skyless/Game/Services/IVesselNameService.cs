/*
 * Declares vessel naming per NamedVesselType: initialisation, getting a name or a backer name for
 * a type, handing a name back, and checking whether a type can show one.
 */
using Skyless.Assets.Code.Skyless.Game.Enums;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IVesselNameService
    {
        void InitVesselNameService();
        string ReturnNameForType(NamedVesselType type);
        string ReturnBackerVesselName(NamedVesselType type);
        void RelinquishVesselName(NamedVesselType type, string vesselName);
        bool CanDisplayType(NamedVesselType type);
    }
}
