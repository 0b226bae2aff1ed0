/*
 * Configures the Cinemachine virtual camera from DataHolder settings and drives a camera shake
 * through its Perlin noise component. StartShakeCamera records the factor, duration and start
 * time. Update then fades amplitude and frequency linearly to zero over that duration and ends the
 * shake, holding both gains at zero whenever no shake runs. Awake fetches the noise component, so
 * it has to run before Update uses it.
 */
using HyperCasual.Data;
using HyperCasual.Extensions;
using UnityEngine;
using Cinemachine;
using CoinRush.Data;

public class CameraController : MonoBehaviour
{

    public static CameraController Instance;
    public CinemachineVirtualCamera cinemachineVirtualCamera;
    public CinemachineBasicMultiChannelPerlin noise;
    public float shakeAmplitude = 1.0f;
    public float shakeFrequency = 6.0f;

    bool shaking;
    float currentFactor = 1.0f;
    float currentDuration;

    float shakeStartTime;

    private void Awake()
    {
        Instance = this;
        noise = cinemachineVirtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
    }

    public void SetParams()
	{
		cinemachineVirtualCamera.m_Lens.FieldOfView = DataHolder.Data.CameraFOV;
		cinemachineVirtualCamera.GetCinemachineComponent<CinemachineTransposer>().m_FollowOffset = new Vector3(DataHolder.Data.CameraXpos,DataHolder.Data.CameraYpos,DataHolder.Data.CameraZpos);
        
        cinemachineVirtualCamera.GetCinemachineComponent<CinemachineComposer>().m_ScreenX = DataHolder.Data.playerX;
		cinemachineVirtualCamera.GetCinemachineComponent<CinemachineComposer>().m_ScreenY = DataHolder.Data.playerY;
	}

    private void Update()
    {
        if (this.shaking)
        {
            // Progress from 0 to 1 through the shake. For example, with a duration of 2 and 0.5 s
            // elapsed this gives 0.25, so the gains use factor times 0.75. With a zero duration,
            // any elapsed time clamps to 1 and ends the shake.
            float p = Mathf.Clamp01((Time.time - this.shakeStartTime) / (this.currentDuration));
            if (p == 1.0f)
            {
                this.EndShakeCamera();
            }
            else
            {
                float f = this.currentFactor * (1.0f - p);
                noise.m_AmplitudeGain = this.shakeAmplitude * f;
                noise.m_FrequencyGain = this.shakeFrequency * f;
            }
        }
        else
        {
            noise.m_AmplitudeGain = 0.0f;
            noise.m_FrequencyGain = 0.0f;
        }
    }

    /// <summary>
    /// Calling this during a shake restarts it at full strength; factor scales both base gains.
    /// </summary>
    public void StartShakeCamera( float factor, float duration )
    {
        currentDuration = duration;
        currentFactor = factor;
        shakeStartTime = Time.time;
        shaking = true;
    }

    public void EndShakeCamera()
    {
        shaking = false;
    }
}
