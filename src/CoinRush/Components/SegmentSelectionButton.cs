/*
 * A button for one segment of the test package that toggles the segment's index in the layout
 * manager's TestIndexes list. Selected buttons show yellow, and RefreshText appends the index's
 * position in that list.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CoinRush.Components {
    public class SegmentSelectionButton : MonoBehaviour
    {
		public int Index;
		public GameObject Segment;

		public static RunManager Run => RunManager.Instance;

        public void OnEnable() {
            this.RefreshColor();
        }

        public SegmentSelectionButton Initialize(int index, GameObject segment) {
			this.name = segment.name;
			this.Index = index;
			this.Segment = segment;
			// This listener runs first; the selection screen adds a second listener afterward that
			// refreshes every label.
			this.GetComponent<Button>().onClick.AddListener(this.HandleButtonClick);
			this.GetComponentInChildren<Text>().text = segment.name;
			this.RefreshColor();
			this.RefreshText();
			return this;
		}

		/// <summary>
		/// Toggles membership: a selected index is removed and the button turns white, otherwise
		/// the index is appended and the button turns yellow. The label is not updated here.
		/// </summary>
		private void HandleButtonClick() {
			LevelLayoutManager layout_manager = SegmentSelectionButton.Run.GetComponent<LevelLayoutManager>();
			bool selected = layout_manager.TestIndexes.Contains(this.Index);
			if(selected) {
				this.GetComponent<Image>().color = Color.white;
				layout_manager.TestIndexes.Remove(this.Index);
			} else {
				this.GetComponent<Image>().color = Color.yellow;
				layout_manager.TestIndexes.Add(this.Index);
			}
		}

		public void RefreshText() {
			LevelLayoutManager layout_manager = SegmentSelectionButton.Run.GetComponent<LevelLayoutManager>();
			bool selected = layout_manager.TestIndexes.Contains(this.Index);
			// For example, if TestIndexes is [4, 2], the button with index 2 shows its segment
			// name followed by [1].
			string value = selected ? string.Format("{0} [{1}]", this.Segment.name, layout_manager.TestIndexes.IndexOf(Index)) : this.Segment.name;
			this.GetComponentInChildren<Text>().text = value;
		}

		private void RefreshColor() {
			LevelLayoutManager layout_manager = SegmentSelectionButton.Run.GetComponent<LevelLayoutManager>();
			bool selected = layout_manager.TestIndexes.Contains(this.Index);
			this.GetComponent<Image>().color = selected ? Color.yellow : Color.white;
		}
	}
}
