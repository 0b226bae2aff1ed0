/*
 * Labels a button with the name of the camera manager's active target, and on each click switches
 * cameras through that manager and relabels the button.
 */
using CoinRush.Data;
using UnityEngine;
using UnityEngine.UI;

namespace CoinRush.Components
{
    public class CameraToggle : MonoBehaviour
    {
		public RunManager Run => RunManager.Instance;
		
		#region Lifecycle Management

		public void OnEnable() {
			GetComponentInChildren<Text>().text = this.Run.GetComponent<LevelCamaraManager>().GetActiveTarget().name;
		}
		
		public void Awake () {
			GetComponent<Button>().onClick.AddListener(this.HandleClick);
		}

		#endregion

		#region Event Handling

		private void HandleClick() {
			this.Run.GetComponent<LevelCamaraManager>().ChangeCamera();
			// Relabel after ChangeCamera so the text names the target that was just switched to.
			GetComponentInChildren<Text>().text = this.Run.GetComponent<LevelCamaraManager>().GetActiveTarget().name;
		}

		#endregion
    }
}
