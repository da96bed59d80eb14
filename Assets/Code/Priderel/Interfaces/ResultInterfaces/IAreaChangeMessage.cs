/*
 * Data for an area change, carrying only the settable integer id of the area.
 */
namespace Priderel.Interfaces.ResultInterfaces
{
    public interface IAreaChangeMessage
    {
        int AreaId { get; set; }
    }
}
