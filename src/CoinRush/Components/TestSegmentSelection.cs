/*
 * Builds one SegmentSelectionButton per segment in the layout manager's test package, cloned from
 * a hidden template, when segment testing is enabled. Every click also refreshes all button labels
 * so their positions in TestIndexes stay current. CreateNewLayout rebuilds the level through the
 * debug refresh only when at least one test index is chosen and the level-completed menu is not
 * open.
 */
using System.Collections.Generic;
using CoinRush.Data;
using CoinRush.Utilities;
using HyperCasual.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace CoinRush.Components {
    public class TestSegmentSelection : MonoBehaviour
	{
		
		public GameObject Template;
		public List<SegmentSelectionButton> Buttons;

		public RunManager Run => RunManager.Instance;

		#region Event Handling

		public void CreateNewLayout () {
			LevelInterfaceManager interface_manager = this.Run.GetComponent<LevelInterfaceManager>();
			if(interface_manager.LevelCompletedMenu.activeSelf) {
				return;
			}
			
			LevelLayoutManager layout_manager = this.Run.GetComponent<LevelLayoutManager>();
			if(layout_manager.TestIndexes.Count > 0) {
				DebugLevelRefresh.Perform();
			}
		}

		#endregion

		#region Lifecycle Methods

		public void Awake () {
			this.Template.SetActiveState(false);
			this.GenerateButtons();
		}

		private void GenerateButtons() {
			this.Buttons = new List<SegmentSelectionButton>();
			LevelLayoutManager layout_manager = this.Run.GetComponent<LevelLayoutManager>();
			// With testing disabled, the list stays empty and no buttons are made.
			if(!layout_manager.TestingSegmentsEnabled) {
				return;
			}

			Transform parent = this.Template.transform.parent;

			LevelSegmentListData list = layout_manager.TestPackage;
			for(int i = 0; i < list.Target.Segments.Count; i += 1) {
				GameObject segment = list.Target.Segments[i];
				GameObject button_entity = Object.Instantiate(this.Template);
				button_entity.transform.SetParent(parent);
				button_entity.transform.SetLocalPositionZ(0f);
				button_entity.transform.localScale = this.Template.transform.localScale;
				button_entity.SetActive(true);
				button_entity.AddComponent<SegmentSelectionButton>().Initialize(i, segment);
				// Added after Initialize's own listener, so the labels refresh after the click has
				// changed TestIndexes.
				button_entity.GetComponent<Button>().onClick.AddListener(this.HandleIndexChange);
				this.Buttons.Add(button_entity.GetComponent<SegmentSelectionButton>());
			}
		}

		#endregion

		#region Event Handling

		private void HandleIndexChange () {
			foreach(SegmentSelectionButton button in this.Buttons) {
				button.RefreshText();
			}
		}

		#endregion
	}
}
