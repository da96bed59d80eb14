/*
 * Feeds ship motion values into an Animator every frame and shifts a ship parallax effect from the
 * same values. Callers set Turn, Acceleration and Thrust through SetProperties or SetDockingAnim,
 * and Update copies them and Armed into Animator parameters. Heat damage and warp are driven by
 * triggers. PlayWarp stores a callback that runs only when OnWarpLoad is later called, so PlayWarp
 * must come first.
 */
using UnityEngine;
using Skyless.Assets.Code.Skyless.Art.Animations.Agent_Scripts;

namespace Skyless.Assets.Code.Skyless.Art.Managers
{
  public class PlayerAnimationManager : MonoBehaviour
  {
    /// <summary>
    /// Stays false until OnWeaponsReady is called, and nothing here sets it back.
    /// </summary>
    public bool WeaponsReady { get; private set; } = false;
    /// <summary>
    /// Set by PlayWarp and run by OnWarpLoad. It is kept after running, so a second OnWarpLoad runs
    /// it again.
    /// </summary>
    private System.Action WarpAction;
    public void SetProperties(float rotation, float acelleration, float thrust)
    {
      Turn = rotation;
      Acceleration = acelleration;
      Thrust = thrust;
    }

    /// <summary>
    /// Fixed pose for docking: no turn or thrust, with full acceleration.
    /// </summary>
    public void SetDockingAnim()
    {
      Turn = 0f;
      Acceleration = 1f;
      Thrust = 0f;
    }

    void Update() {

      // The Animator parameters are written before the parallax check, so animation still updates
      // when Parallax is missing.
      Animator.SetFloat(TURN,Turn);
      Animator.SetFloat(ACCELERATE,Acceleration);
      Animator.SetFloat(THRUST,Thrust);
      
      Animator.SetBool(ARMED,Armed);
      
      if (Parallax == null)
      {
          Debug.Log("WARNING: Ship Parallax not working!");
          return;
      }
      // Turning and thrust push the offset in opposite directions: Turn 0.5 with Thrust 0.2 gives
      // an offset of -0.3.
      Parallax.SetOffset(-Turn + Thrust);
    }

    private const string TURN = "Turn";
    private const string PARALLAX = "Parallax";
    private const string ACCELERATE = "Accelerate";
    private const string THRUST = "Thrust";
    private const string ARMED = "Armed";
    private const string HEAT_ON = "HeatDamageOn";
    private const string HEAT_OFF = "HeatDamageOff";

    public Transform PrimaryWeapon;
    public Transform SecondaryWeapon;

    public float Turn;
    public float Acceleration;
    public float Thrust;
    public bool Armed;
    private bool _showingHeatDamage = false;

    public Animator Animator;
    public ShipParallax Parallax;

    /// <summary>
    /// Fires a trigger only when the state changes, so calling this every frame with the same value
    /// does not queue repeated triggers.
    /// </summary>
    public void SetHeatDamageAnim(bool takingHeatDamage)
    {
      if (!_showingHeatDamage && takingHeatDamage)
      {
        _showingHeatDamage = true;
        Animator.SetTrigger(HEAT_ON);
      }
      else if (_showingHeatDamage && !takingHeatDamage)
      {
        _showingHeatDamage = false;
        Animator.SetTrigger(HEAT_OFF);
      }
    }


    public void OnWeaponsReady()
    {
      WeaponsReady = true;
    }

    public void PlayWarp(System.Action action)
    {
      WarpAction = action;
      Animator.SetTrigger("Warp");
    }

    public void OnWarpLoad()
    {
      if (WarpAction != null)
        WarpAction();
    }

    public void PlayWarpOff()
    {
      Animator.SetTrigger("WarpOff");
    }

  }
}
