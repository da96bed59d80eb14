namespace Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods
{
    public static class PercentExtensions
    {
        /// <summary>
        /// A whole-number percentage as a fraction: 25 -> 0.25
        /// </summary>
        public static float ToPercent(this int percentage)
        {
            // Divides by a float, because integer division would truncate 25 to 0.
            return percentage / 100f;
        }
    }
}
