/*
 * Calls Application.Quit from Unity's OnApplicationQuit callback.
 */
using UnityEngine;

public class QuitApplication : MonoBehaviour
{
    public void OnApplicationQuit()
    {
      Application.Quit();
    }
}
