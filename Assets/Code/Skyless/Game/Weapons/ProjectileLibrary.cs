/*
 * An asset that holds a list of projectile behaviours and is created from the editor's asset menu.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Weapons
{
    [CreateAssetMenu(fileName = "ProjectileLibrary", menuName = "Skyless Objects/Weapons/New Projectile Library", order = 1)]        
    public class ProjectileLibrary : ScriptableObject
    {
        public MonoBehaviour[] Projectiles;
    }
}
