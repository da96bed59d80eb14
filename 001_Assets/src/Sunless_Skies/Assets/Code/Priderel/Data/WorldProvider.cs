using Priderel.Core;
using Priderel.Core.Interfaces;

namespace Skyless.Assets.Code.Priderel.Data {
    public class WorldProvider : IWorldProvider {
        
        public WorldProvider() {
             
        }

        public World CurrentWorld() {
            return new World();
        }

        public bool Is404World { get; private set; }
    }
}
