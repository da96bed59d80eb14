/*
 * Plain data holder for one credits group: title, names and gutter.
 */
namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public class CreditGroup
    {
        public string Title { get; set; }
        public string Names { get; set; }
        public int Gutter { get; set; }
    }
}
