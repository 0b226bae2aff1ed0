/*
 * Drives the player's rolling coin. Each physics step while alive, it eases the coin's yaw toward
 * the joystick's horizontal input and sets the Rigidbody velocity along the new forward, keeping a
 * clamped vertical part. It then spins the graphics in proportion to speed and updates the speed
 * from any Accelerator zone or decay. Trigger contacts with finish-line and segment markers, and
 * collisions with objects tagged Enemy, report through events. The coin stays inert until Activate
 * sets alive, and its graphic spin factor is 0 until Reset or ResetForwardSpeed runs.
 */
using CoinRush.Components;
using HyperCasual.Data;
using HyperCasual.Extensions;
using System;
using UnityEngine;

public class Coin : MonoBehaviour
{
    /// <summary>
    /// Set by the most recently awakened coin.
    /// </summary>
    public static Coin Instance { get; private set; }

    public event EventHandler Died;
    public event EventHandler Falling;
    public event EventHandler ReachedFinishLine;
    public event EventHandler<ValueArgs< GameObject>> CollidedWithObstacle;
    public event EventHandler<ValueArgs< Segment>> EnteringSegment;
    public event EventHandler<ValueArgs< Segment>> LeavingSegment;

    public float MaxAngle = 90.0f;
    public float CoinRotateSpeed = 100.0f;
    public float CoinForwardSpeed = 10.0f;
    public float DecelDragFactor = 0.05f;
    public Rigidbody Body;
    public float MaxYvel = 5f;
    public float TimeUntilDeath = 0.5f;
    public float DeathVel = 2000f;

    public float AngleLerp;
    public Transform body;
    public Transform graphics;
    public Transform FollowTarget;

    public float currentGraphicAngle;

    /// <summary>
    /// Snapshot of CoinForwardSpeed taken in Awake, which ResetForwardSpeed restores from.
    /// </summary>
    public float OriginalForwardSpeed
    {
        get;
        private set;
    }
    public bool alive = false;
    /// <summary>
    /// targetRatio is a normalized joystick x, so it runs from -1 to 1. currentRatio eases toward
    /// it and scales MaxAngle into yaw.
    /// </summary>
    public float targetRatio = 0;
    public float currentRatio = 0;
    private float currentForwardSpeed = 0;
    /// <summary>
    /// Degrees of graphic spin per unit of speed. For example, 100 / 10 gives 10, so at speed 10
    /// the graphics turn 100 degrees per second.
    /// </summary>
    private float coinRotateSpeedFactor = 0;

    public Accelerator currentAccelerator;

    void Awake()
    {
        Body = GetComponent< Rigidbody >();
        OriginalForwardSpeed = CoinForwardSpeed;
        Instance = this;
    }

    public void ResetForwardSpeed()
    {
        CoinForwardSpeed = OriginalForwardSpeed;
        currentForwardSpeed = OriginalForwardSpeed;
        coinRotateSpeedFactor = CoinRotateSpeed / OriginalForwardSpeed;
    }

    public void Reset()
    {
        Debug.Log("Coin::Resetting::Physics");
        Body.velocity = Vector3.zero;
        Body.angularVelocity = Vector3.zero;
        Body.constraints = RigidbodyConstraints.FreezeRotation;
        coinRotateSpeedFactor = CoinRotateSpeed / OriginalForwardSpeed;
        currentRatio = 0;
        targetRatio = 0;
    }

    public void ResetTransform(Vector3 position)
    {
        Debug.Log("Coin::Resetting::Transform");
        transform.position = position;
        transform.rotation = Quaternion.identity;
    }

    public void Activate()
    {
        Debug.Log("Coin::Activating");
        alive = true;
    }
    private void FixedUpdate()
    {
        FixedUpdateStep();
    }

    private void FixedUpdateStep()
    {    
        if( !alive )
        {
            return;
        }

        // The target only changes while the pointer is held and the joystick is connected;
        // otherwise the last target is kept. Each step, currentRatio closes AngleLerp times dt of
        // the gap. For example, AngleLerp 10 at dt 0.02 closes 20% of it.
        if ( InputListener.mouseDown && Joystick.Instance.Connected ) {
            targetRatio = Joystick.Instance.MoveVecNormal.x;
        }

        // Start lerp
        currentRatio = currentRatio + (targetRatio - currentRatio) * Mathf.Clamp01( AngleLerp * Time.fixedDeltaTime );

        // Rotation
        transform.rotation = Quaternion.Euler( 0.0f, currentRatio * MaxAngle, 0.0f );

        // Move horizontally
        Vector3 vel = transform.forward * currentForwardSpeed;
        // Clamp y-axis
        vel.y = Mathf.Clamp( Body.velocity.y, -MaxYvel, MaxYvel );
        // The horizontal part is replaced every step, so sideways pushes are overwritten while
        // alive. The vertical part keeps the current fall speed, capped at plus or minus MaxYvel.
        Body.velocity = vel;

        RotateGraphics();
        // Computed after moving, so a speed change takes effect on the next physics step.
        currentForwardSpeed = CalculateForwardSpeed();
    }

    public void RotateGraphics()
    {
        currentGraphicAngle += coinRotateSpeedFactor * currentForwardSpeed * Time.fixedDeltaTime;
        // Subtracts 360 once, which keeps the angle bounded while one step adds less than 360
        // degrees.
        currentGraphicAngle = currentGraphicAngle > 360.0f ? currentGraphicAngle - 360.0f : currentGraphicAngle;
        graphics.localEulerAngles = new Vector3( currentGraphicAngle, 0.0f, 0.0f );
    }

    /// <summary>
    /// Inside an accelerator the speed jumps to the zone's ForwardSpeed. After leaving, speed above
    /// CoinForwardSpeed shrinks by DecelDragFactor each step; for example, 20 with 0.05 becomes 19,
    /// then 18.05. Once the speed is at or below the base, it snaps to CoinForwardSpeed.
    /// </summary>
    private float CalculateForwardSpeed()
    {
        if (currentAccelerator != null)
        {
            return currentAccelerator.ForwardSpeed;
        }
        else if (currentForwardSpeed > CoinForwardSpeed)
        {
            return currentForwardSpeed - (DecelDragFactor * currentForwardSpeed);
        }

        return CoinForwardSpeed;
    }

    public void OnTriggerEnter( Collider other )
    {
        // All three handlers run for every trigger, and each one ignores colliders lacking its
        // marker component.
        HandleFinishLine( other );
        HandleStartSegment( other );
        HandleEndSegment( other );
    }

    public void OnCollisionEnter( Collision collision )
    {
        if( collision.gameObject.CompareTag( "Enemy" ) )
        {
            HitObstacle( collision.gameObject );
        }
    }

    /// <summary>
    /// Ignored once the coin is dead, so only the first hit shakes the camera and raises the event.
    /// Freeing rotation and dropping drag lets the force, aimed from the coin toward the obstacle,
    /// tumble it.
    /// </summary>
    public void HitObstacle( GameObject entity )
    {
        if( !alive )
        {
            return;
        }
        CameraController.Instance.StartShakeCamera(1, 2f);
        Body.drag = 0.0f;
        Body.constraints = RigidbodyConstraints.None;
        alive = false;
        
        Vector3 normalFlow = entity.transform.position - transform.position;
        normalFlow = normalFlow.normalized;
        Body.AddForce( normalFlow * DeathVel );   
        
        
        
        // Invoked by method name, so renaming Fall would stop Died from being raised here.
        Invoke( "Fall", TimeUntilDeath );
        this.Raise< ValueArgs< GameObject > >( CollidedWithObstacle, new ValueArgs< GameObject >( entity ) );
    }

    /// <summary>
    /// Raises Died and then Falling, and changes no physics settings, unlike HitObstacle.
    /// </summary>
    public void SetFreeFalling()
    {
        Debug.Log("Coin::Free Falling");
        alive = false;
        this.Raise( Died );
        this.Raise( Falling );
    }

    public void Fall()
    {
        Debug.Log("Coin::Fall");
        // Cancels every pending Invoke on this component, so a direct call made before the timed
        // one prevents a second Died.
        CancelInvoke();
        this.Raise( Died );
    }

    /// <summary>
    /// Accelerator calls this with no argument on exit, which clears the zone.
    /// </summary>
    public void SetAccelerator(Accelerator accelerator = null)
    {
        currentAccelerator = accelerator;
    }

    private void HandleEndSegment( Collider other )
    {
        SegmentEnd segmentEnd = other.GetComponent< SegmentEnd >();
        if( segmentEnd == null )
        {
            return;
        }

        Segment segment = other.GetComponentInParent< Segment >();
        if( segment == null )
        {
            return;
        }

        Debug.LogFormat("Coin::Leaving Segment::{0}", segment.name);
        // Disabling the marker collider makes each segment end report only once.
        other.enabled = false;
        this.Raise( LeavingSegment,  new ValueArgs< Segment >( segment ) );
    }

    private void HandleStartSegment( Collider other )
    {
        SegmentStart segmentStart = other.GetComponent< SegmentStart >();
        if( segmentStart == null )
        {
            return;
        }

        Segment segment = other.GetComponentInParent< Segment >();
        if( segment == null )
        {
            return;
        }
        Debug.LogFormat("Coin::Entering Segment::{0}", segment.name);
        // Disabling the marker collider makes each segment start report only once.
        other.enabled = false;
        this.Raise( EnteringSegment,  new ValueArgs< Segment >( segment ) );
    }

    private void HandleFinishLine( Collider other )
    {
        FinishLine finishLine = other.GetComponent< FinishLine >();
        if( finishLine == null )
        {
            return;
        }
        // Stops FixedUpdateStep from setting the velocity, so the Rigidbody keeps moving under
        // physics alone.
        alive = false;
        this.Raise( ReachedFinishLine );
    }
}
