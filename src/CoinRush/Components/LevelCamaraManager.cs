/*
 * Keeps one camera rig from Targets active and points every virtual camera at the coin or away
 * from it as the run changes. Initialize loads the saved rig index, subscribes to run and coin
 * events, then activates the rig for that index. During the first run (ConsecutiveRuns is 0), run
 * initialization resets the main camera and all virtual cameras. Run start then points them all at
 * the coin's follow target. A fall clears their follow and look-at targets. ChangeCamera cycles
 * the index, saves it and switches rigs. The virtual camera set is Targets plus the enter and
 * tunnel cameras of the LevelFinishManager on the same object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using HyperCasual.Extensions;
using UnityEngine;

namespace CoinRush.Components
{
  public class LevelCamaraManager : MonoBehaviour
  {
    /// <summary>
    /// Position in Targets of the active rig. GetActiveTarget and ToggleCurrent index Targets with
    /// it directly, so it has to be within 0..Targets.Count-1.
    /// </summary>
    public int Index;
    public GameObject MainCamera;
    public List<GameObject> Targets;

    public RunManager Run { get { return RunManager.Instance; } }

    public GameObject GetActiveTarget()
    {
      return this.Targets[Index];
    }

    /// <summary>
    /// Needs RunManager.Instance and Coin.Instance to exist already, because it subscribes to their
    /// events. ToggleCurrent runs last so CameraController.Instance matches the loaded index.
    /// </summary>
    public void Initialize()
    {
      Debug.Log("LevelCameraManager::Initializing");
      Index = CoinRush.Data.GamePrefs.GetLevelCamera();
      Run.RunInitialized += HandleRunInitialize;
      Run.RunStarting += HandleRunStarting;
      Coin.Instance.Falling += HandleFalling;
      ToggleCurrent();
    }

    /// <summary>
    /// Clearing Follow and LookAt on every virtual camera leaves them in place while the coin drops
    /// away.
    /// </summary>
    private void HandleFalling(object sender, EventArgs args)
    {
      Debug.Log("LevelCameraManager::Handling Falling");
      var cameras = GenerateFullCameraTargets();

      foreach (var camera in cameras)
      {
        var virtualCam = camera.GetComponent<CinemachineVirtualCamera>();
        virtualCam.Follow = null;
        virtualCam.LookAt = null;
      }
    }

    private void HandleRunStarting(object sender, EventArgs args)
    {
      Debug.Log("LevelCameraManager::Handling Run Starting");

      // Later consecutive runs keep the cameras as they are, so they only get re-targeted on the
      // first run.
      if (Run.ConsecutiveRuns == 0)
      {
        InitializeCameras();
      }
    }
    private void HandleRunInitialize(object sender, EventArgs args)
    {
      Debug.Log("LevelCameraManager::Handling Run Initialized");

      if (Run.ConsecutiveRuns == 0)
      {
        ResetCamerasWithMain();
      }
    }

    public void InitializeCameras()
    {
      Debug.Log("LevelCameraManager::Initializing Cameras");
      var cameras = GenerateFullCameraTargets();

      foreach (var camera in cameras)
      {
        var virtualCam = camera.GetComponent<CinemachineVirtualCamera>();
        virtualCam.Follow = Coin.Instance.FollowTarget;
        virtualCam.LookAt = Coin.Instance.FollowTarget;
        // Each camera object needs a TransformReset in its children; the rig's transform goes back
        // to its reset state after re-targeting.
        camera.GetComponentInChildren<TransformReset>().Reset();
      }
    }

    public void ResetVirtualCameras()
    {
      var cameras = GenerateFullCameraTargets();

      foreach (var camera in cameras)
      {
        var virtualCam = camera.GetComponent<CinemachineVirtualCamera>();
        virtualCam.Follow = null;
        virtualCam.LookAt = null;
        camera.GetComponentInChildren<TransformReset>().Reset();
      }
    }

    public void ResetCamerasWithMain()
    {
      Debug.Log("LevelCameraManager::Resetting Cameras");

      MainCamera.GetComponentInChildren<TransformReset>().Reset();
      ResetVirtualCameras();
    }

    public void ChangeCamera()
    {
      // Wraps around; with 3 targets, index 2 becomes (2+1)%3 = 0.
      Index = (Index + 1) % Targets.Count;
      CoinRush.Data.GamePrefs.SetLevelCamera(Index);
      ToggleCurrent();
    }

    private void ToggleCurrent()
    {
      for (int i = 0; i < Targets.Count; i++)
      {
        Targets[i].SetActiveState(Index == i);
      }
      // Other code reaches the active rig's controller through this static, so it has to be
      // updated on every switch.
      CameraController.Instance = Targets[Index].GetComponent<CameraController>();
    }

    private List<GameObject> GenerateFullCameraTargets()
    {
      var finish = GetComponent<LevelFinishManager>();
      // ToList copies the list, so adding the finish cameras below leaves Targets unchanged.
      var cameras = Targets.ToList();
      cameras.Add(finish.EnterCamera);
      cameras.Add(finish.TunnelCamera);

      return cameras;
    }
  }
}
