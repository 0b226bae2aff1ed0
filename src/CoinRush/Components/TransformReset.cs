/*
 * Holds a world position, Euler rotation and local scale, taken either from the transform at Awake
 * or from the inspector. While playing, Reset puts the transform back to those values.
 */
using UnityEngine;

namespace CoinRush.Components
{
    public class TransformReset : MonoBehaviour
    {
        public Vector3 Position;
        public Vector3 Rotation;
        public Vector3 Scale;

        public CachingType Caching;

        #region Methods

        public void Reset()
        {
            // The editor also sends Reset when the component is added, before anything is cached.
            if (!Application.isPlaying) return;
            Debug.LogFormat("TransformReset::Resetting::{0}", name);

            // Position and rotation are applied as world values and scale as local, the same
            // spaces Awake records.
            transform.position = Position;
            transform.eulerAngles = Rotation;
            transform.localScale = Scale;
        }

        #endregion

        #region Initialization

        public void Awake()
        {
            // With UseEditorValues the inspector values stay; with SaveOnAwake they are
            // overwritten by the transform's values.
            if (Caching == CachingType.UseEditorValues)
            {
                return;
            }

            Position = transform.position;
            Rotation = transform.eulerAngles;
            Scale = transform.localScale;
        }

        #endregion

        public enum CachingType
        {
            SaveOnAwake,
            UseEditorValues
        }
    }
}
