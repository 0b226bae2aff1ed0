/*
 * Any collider entering this object's trigger activates every object in ActivateOnTouch; later
 * touches set them active again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoinRush.Components
{
    public class FinishLine : MonoBehaviour
    {
        public List<GameObject> ActivateOnTouch;

        public void OnTriggerEnter(Collider other)
        {
            foreach (var item in ActivateOnTouch)
            {
                item.SetActive(true);
            }
        }
    }
}
