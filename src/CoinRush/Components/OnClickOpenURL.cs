/*
 * Passes the Address string to Application.OpenURL when the Button on this GameObject is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CoinRush.Components
{
public class OnClickOpenURL : MonoBehaviour
{
   public string Address;

    public void Awake()
    {
      GetComponent<Button>().onClick.AddListener(OpenBrowser);
    }

    private void OpenBrowser()
    {
      Application.OpenURL(Address);
    }
}
}
