/*
 * A serializable record of one bargain's state: its id, its setting, a timer value and its
 * remaining stock.
 */
using Priderel.Core;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    [System.Serializable]
    public class BargainDataModel
    {
        public Setting Setting;
        public int BargainId;
        /// <summary>
        /// Json.NET leaves this reference out, so in the JSON only BargainId identifies the
        /// bargain.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Bargain Bargain;
        public int DateTimer;
        public int StockLeft;

        public BargainDataModel(int bargainId, Bargain bargain, int dateTime, Setting setting, int stock)
        {
            Setting = setting;
            BargainId = bargainId;
            Bargain = bargain;
            DateTimer = dateTime;
            StockLeft = stock;
        }
    }
}
