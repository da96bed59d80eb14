namespace csDelaunay
{
    /// <summary>
    /// A 2D point in float coordinates, as the Voronoi code stores site coordinates
    /// </summary>
    public struct Vector2f
    {
        public float x;
        public float y;

        public Vector2f(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
