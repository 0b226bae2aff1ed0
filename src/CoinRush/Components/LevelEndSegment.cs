/*
 * Holds inspector references to the end segment's transforms, wall, final jump and player triggers
 * for other components to read.
 */
using UnityEngine;

namespace CoinRush.Components {
	public class LevelEndSegment : MonoBehaviour {

		public Transform End;
		public Transform LandingTarget;
		public GameObject Wall;
		public FinalJump FinalJump;
		public PlayerTrigger CameraEnterTrigger;
		public PlayerTrigger CameraTunnelTrigger;
		public PlayerTrigger SpeedRestoreTrigger;
	}
}
