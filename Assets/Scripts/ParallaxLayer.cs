/*
 * Moves a layer toward the player by a fraction Depth of the player's offset from the layer's
 * starting point, which produces a parallax effect. While parallax is on, the layer is scaled down
 * by Depth and its children are scaled up to make up for it. Setup must run, through InitPosition,
 * EstablishPosition or the static SetActive, before LateUpdate moves anything. Outside play mode
 * LateUpdate only reapplies SortingLayer to child sprites.
 */
using UnityEngine;
using Zenject;
using Skyless.Assets.Code.Skyless.Game.Services;

public class ParallaxLayer : MonoBehaviour
{
    [Inject] private ILocomotiveService _player;
    [Inject] private IPreferencesService _preferences;
    [Inject] private IGameState _gameState;


    public float     Depth        = 0.1f;
    public Color     FogColor;
    public string    SortingLayer =   string.Empty;
    public int       SortingLayerIndex = -1;
    
    /// <summary>
    /// Anchor point for the parallax movement. Z comes from the layer's own position when it is
    /// set.
    /// </summary>
    private Vector3 _initalPosition;
    private int _lastChildCount = 0;

    private bool _paralaxActive  = false;
    public bool hasSetup = false;
    
    /// <summary>
    /// Uses the current position as the anchor and applies the stored parallax preference.
    /// </summary>
    public void InitPosition()
    {
        EstablishPosition(transform.position);
    }
    
    public void EstablishPosition(Vector3 pos)
    {
        _initalPosition = new Vector3( pos.x, pos.y, transform.position.z );
        Setup(_preferences.ParallaxEnabled);
    }

    private void Setup(bool active)
    {
        // The state is recorded before the play-mode check, so later toggles still compare against
        // it even outside play mode.
        bool wasActive = _paralaxActive;
        _paralaxActive = active;
        
        if (!Application.isPlaying) return;

        // Example: Depth 0.1 scales the layer to 0.9.
        float scale         = 1f - Depth;

        if (!active)
        {
            transform.transform.localScale = Vector3.one;
        }
        else
        {
            transform.transform.localScale = new Vector3( scale, scale, scale );   
        }

        float childScale    = 1f;
        // Children are rescaled only when the state changes. Turning on multiplies them by 1/0.9 ≈
        // 1.11, and turning off multiplies them by 0.9, so their world size stays the same.
        if (active && !wasActive)
        {
            childScale = 1f / scale;
        }
        else if (!active && wasActive)
        {
            childScale = scale;
        }

        for (int i = 0; i < transform.childCount;i++)
        {
            var localScale = transform.GetChild(i).localScale;
            localScale.Scale(new Vector3( childScale, childScale, childScale ));
            transform.GetChild(i).localScale = localScale;
        }

        hasSetup = true;
    }

    /// <summary>
    /// Applies the state to every ParallaxLayer found in the scene.
    /// </summary>
    public static void SetActive(bool a)
    {
        var layers =  FindObjectsOfType<ParallaxLayer>();
        foreach(ParallaxLayer l in layers)
        {
            l.Setup(a);
        }
    }

    public static bool GetActive()
    {
        return true;
    }

    private void LateUpdate()
    {
        // Skips the update while returning to the title screen or when no player transform exists.
        if (_gameState.ReturningToTitleScreen.Value 
            || _player.PlayerTransform == null)
        {
            return;
        }
        
        if (hasSetup){

            if (!Application.isPlaying)
            {
                int currentChildCount = ChildCount( transform );
                // Child sprites get SortingLayer again only when the total number of descendants
                // changes.
                if (_lastChildCount != currentChildCount)
                {
                    SpriteRenderer[] sprites = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
                    foreach(var sprite in sprites)
                    {
                        sprite.sortingLayerName = SortingLayer;
                    }
                }
                _lastChildCount = currentChildCount;

                return;
            }

            if (_paralaxActive)
            {
                // Example: anchor (0,0), player at (10,0) and Depth 0.1 place the layer at (1,0).
                transform.position 
                    = ( _player.PlayerTransform.position - _initalPosition ) * Depth + _initalPosition;
            }
            else
            {
                transform.position = _initalPosition;
            }
        }
    }

    /// <summary>
    /// Counts all descendants, not counting the root. A root with two children, one of which has
    /// three children, gives 5.
    /// </summary>
    private int ChildCount( Transform trans )
    {
        int count = trans.childCount;

        for( int i = 0; i < trans.childCount; i++)
        {
            count += ChildCount( trans.GetChild(i) );
        }

        return count;
    }
}
