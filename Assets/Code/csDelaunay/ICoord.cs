/*
 * Declares a readable and writable Vector2f coordinate for any type that has a position.
 */
namespace csDelaunay
{
    public interface ICoord
    {
        Vector2f Coord {
            get;
            set;
        }
    }
}
