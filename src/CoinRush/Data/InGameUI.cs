/*
 * Serializable holder for three UI prefabs. Generate replaces each reference with a fresh instance
 * and keeps null for unset ones.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CoinRush.Data
{
  [Serializable]
  public class InGameUI
  {
    public GameObject Level;
    public GameObject LevelCompleted;
    public GameObject LevelFailed;

    /// <summary>
    /// After this the fields point at the instances, so a second call clones those instances.
    /// </summary>
    public void Generate()
    {
      Level = Load(Level);
      LevelCompleted = Load(LevelCompleted);
      LevelFailed = Load(LevelFailed);
    }

    GameObject Load(GameObject target)
    {
      return target == null ? null : UnityEngine.Object.Instantiate(target);
    }
  }
}
