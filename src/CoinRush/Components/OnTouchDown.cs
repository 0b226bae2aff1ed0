/*
 * Forwards EventSystem pointer-down events on this object to the TouchDown UnityEvent set in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace CoinRush.Components
{
public class OnTouchDown : MonoBehaviour, IPointerDownHandler
{
  public UnityEvent TouchDown;

    public void OnPointerDown(PointerEventData event_data)
    {
      TouchDown.Invoke();
    }
}
}
