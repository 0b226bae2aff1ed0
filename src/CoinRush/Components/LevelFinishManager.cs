using System.Collections;
using HyperCasual.Extensions;
using UnityEngine;

namespace CoinRush.Components
{
    /// <summary>
    /// Runs the level end: takes input away, pushes the coin onto the ramp, steers it to the
    /// landing marker, then restores time, gravity, rotation and speed.
    /// </summary>
    public class LevelFinishManager : MonoBehaviour
    {
        public GameObject EnterCamera;
        public GameObject TunnelCamera;

        public Vector3 Gravity { get; private set; }

        public Coroutine RotationProcess { get; private set; }

        public RunManager Run => RunManager.Instance;

        /// <summary>
        /// Gravity must be cached before any finish changes it. PrepareForNextLevel multiplies
        /// Physics.gravity, and HandleSpeedRestoreRequested puts this value back.
        /// </summary>
        public void Start()
        {
            //Store the normal gravity for later restoration
            Gravity = Physics.gravity;

            Run.RunStarting += (sender, args) =>
            {
                //Disable the finish cameras on run start, as a precaution.
                DisableCameras();
            };
        }

        public Coroutine HandleCoin()
        {
            Debug.Log("LevelFinishManager::Overriding Coin Controls");

            //Disable input control (!)
            Joystick.Instance.Disconnect();

            //Pick up speed and jump to the upcoming rampe!
            return StartCoroutine(PerformFinishAnimation());
        }

        public Coroutine ResetEndSegmentLocation()
        {
            return StartCoroutine(PrepareForNextLevel());
        }

        /// <summary>
        /// The trigger handlers are attached before the coin reaches the end segment. Control is
        /// dropped only after the jump, and the landing completes before the forward push.
        /// </summary>
        IEnumerator PerformFinishAnimation()
        {
            //Get access to the coin's visual/rigidbody
            var coin = Coin.Instance;

            //Force its forward speed to increase, to make sure the player touches the jump, to initiate the rotation.
            coin.alive = true;
            coin.targetRatio = 0;
            coin.CoinForwardSpeed = 8.5f;

            // Get access to the end segment
            var end_segment = GetComponent<LevelLayoutManager>().EndSegment;

            // Subscribe to the end segment camera events to control the camera movement
            end_segment.CameraEnterTrigger.Entered += HandleEnterCameraRequested;
            end_segment.CameraTunnelTrigger.Entered += HandleTunnelCameraRequested;
            end_segment.SpeedRestoreTrigger.Entered += HandleSpeedRestoreRequested;

            //Get target landing
            var landing_marker = end_segment.LandingTarget;

            //Align the coin with the landing LineXPosition
            LeanTween.moveX(coin.gameObject, landing_marker.position.x, 1.0f);

            //wait till the player jumps on the rampe
            yield return new WaitUntil(() => end_segment.FinalJump.PlayerLeftJump);

            Debug.Log("LevelFinishManager::Player Jumped");

            //Remove player control during the fall (no more control of the forwardSpeed, or directing to the left or right.)
            coin.alive = false;

            // initiate the rotational movement of the coin.
            RotationProcess = StartCoroutine(Rotate());

            // Wait until the coin reaches the landing target.
            yield return StartCoroutine(PerformLanding(landing_marker));

            //Apply some velocity forward
            yield return StartCoroutine(ApplyVelocity(coin.Body.velocity * 0.60f));

            Debug.Log("LevelFinishManager::Sequence Completed");
        }

        /// <summary>
        /// Undoes the finish changes: time scale back to 1, cached gravity, rotation stopped,
        /// forward speed reset.
        /// </summary>
        void HandleSpeedRestoreRequested(object sender, System.EventArgs args)
        {
            // Restore normal time speed.
            Time.timeScale = 1f;

            // Set the normal gravity back into the scene for falling
            Physics.gravity = Gravity;

            // Stop the rotation process
            StopRotation();

            //Restore speed to normal
            Coin.Instance.ResetForwardSpeed();

            GetComponent<LevelLayoutManager>().SetCurrentSegmentIndex(-1);
        }

        /// <summary>
        /// The tunnel camera replaces the enter camera. Both stay active until DisableCameras runs
        /// at the next run start.
        /// </summary>
        void HandleTunnelCameraRequested(object sender, System.EventArgs args)
        {
            EnterCamera.SetActiveState(false);
            TunnelCamera.SetActiveState(true);
        }

        void HandleEnterCameraRequested(object sender, System.EventArgs args)
        {
            EnterCamera.SetActiveState(true);
        }

        /// <summary>
        /// The coin is parented to the end segment so moving the segment carries it along. The main
        /// camera moves by the same amount to keep framing, and the coin is released one frame
        /// later.
        /// </summary>
        IEnumerator PrepareForNextLevel()
        {
            //Reset camera priority!
            var camera_manager = GetComponent<LevelCamaraManager>();
            camera_manager.ResetVirtualCameras();

            var end_segment = GetComponent<LevelLayoutManager>().EndSegment;

            //Extract coin position before modifications, and the new position after the parenting process
            var coin = Coin.Instance;

            var coin_previous_position = coin.transform.position;

            //Increase falling velocity!
            Physics.gravity *= 4f;
            // Gravity is multiplied from its current value, so two calls without a restore in
            // between give 16 times the original. Forward speed drops to 55%; for example, 10
            // becomes 5.5.
            coin.CoinForwardSpeed = coin.OriginalForwardSpeed * 0.55f;

            //Parent coin to the end segment, to get reset along with it.
            coin.transform.parent = end_segment.transform;
            // With no rotation or scale on the segment, this puts its End point at the world
            // origin. For example, End at local (0,0,120) moves the segment to (0,0,-120).
            end_segment.transform.position = -end_segment.End.localPosition;

            // Measured after the move, so this is the full shift the coin received through
            // parenting.
            var translation_vector = coin.transform.position - coin_previous_position;

            //Force main camera towards the new spot to keep framing.
            camera_manager.MainCamera.transform.position += translation_vector;

            yield return null;

            //Restore time speed!
            Time.timeScale = 1f;

            //remove coin reference to parent!
            coin.transform.parent = null;

            GetComponent<LevelCamaraManager>().InitializeCameras();
        }

        /// <summary>
        /// Gravity is off while the velocity is steered at the marker. Speed is captured once, so
        /// only the direction changes. The loop stops when the marker is under 1 unit ahead on z;
        /// the coin is then snapped there and gravity is restored.
        /// </summary>
        IEnumerator PerformLanding(Transform landing_marker)
        {
            Debug.Log("LevelFinishManager::Performing Landing");

            var coin = Coin.Instance;
            var coin_body = coin.Body;
            coin_body.useGravity = false;

            //Trying to linearly interpolate the velocity towards the landing target, in order to encourage the player to run forwards.
            var speed = coin_body.velocity.magnitude;
            var target_velocity = (landing_marker.position - coin.transform.position).normalized * speed;
            var distance = landing_marker.position - coin.transform.position;
            while (distance.z > 1f)
            {
                // A factor of deltaTime*10 is about 0.17 at 60 fps, so each frame closes roughly
                // 17% of the remaining velocity gap.
                coin_body.velocity = Vector3.Lerp(coin_body.velocity, target_velocity, Time.deltaTime * 10f);
                target_velocity = (landing_marker.transform.position - coin.transform.position).normalized * speed;

                distance = landing_marker.position - coin.transform.position;
                yield return null;
            }

            //align coin position with end goal position
            coin.transform.SetGlobalPosition(landing_marker.position);
            coin.transform.rotation = Quaternion.identity;
            coin_body.useGravity = true;
        }

        /// <summary>
        /// For 3 s of scaled time, forces the horizontal velocity each frame while keeping the
        /// current vertical speed, so gravity still acts. The caller passes 60% of the landing
        /// velocity, so a horizontal 10 becomes 6.
        /// </summary>
        IEnumerator ApplyVelocity(Vector3 velocity)
        {
            Debug.Log("LevelFinishManager::Applying Velocity");

            var time_left = 3f;

            while (time_left > 0f)
            {
                velocity.y = Coin.Instance.Body.velocity.y;
                Coin.Instance.Body.velocity = velocity;
                
                time_left -= Time.deltaTime;
                yield return null;
            }
        }

        void DisableCameras()
        {
            EnterCamera.SetActiveState(false);
            TunnelCamera.SetActiveState(false);
        }

        IEnumerator Rotate()
        {
            Debug.Log("LevelFinishManager::Rotating");

            // Runs until StopRotation stops it. Nothing else ends the loop.
            while (true)
            {
                Coin.Instance.RotateGraphics();
                yield return null;
            }
        }

        void StopRotation()
        {
            // Covers a speed restore trigger that fires before any rotation was started.
            if (RotationProcess == null)
            {
                return;
            }

            Debug.Log("LevelFinishManager::Stopping Rotation Process");
            StopCoroutine(RotationProcess);
        }
    }
}
