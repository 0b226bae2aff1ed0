// Stand-in for Cinemachine, the game engine's camera package: the virtual camera and its pipeline components
// hold values only (the pipeline components sit on the camera's own object). Written from the game's calls.
using System;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens;
        public Transform Follow;
        public Transform LookAt;

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain;
        public float m_FrequencyGain;
    }

    public class CinemachineTransposer : CinemachineComponentBase
    {
        public Vector3 m_FollowOffset;
    }

    public class CinemachineComposer : CinemachineComponentBase
    {
        public float m_ScreenX;
        public float m_ScreenY;
    }
}
