/*
 * Builds one selection button per available color scheme by cloning a hidden template, then
 * applies the chosen scheme to fog, the main camera background and every segment in the layout.
 * The selection is held in a static property shared by all instances. Clicking the already
 * selected scheme clears it, and a cleared selection falls back to the layout manager's own
 * scheme. Buttons are created in Awake, which reads the run manager instance.
 */
using System.Collections.Generic;
using CoinRush.Data;
using CoinRush.Extensions;
using HyperCasual.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace CoinRush.Components {
	public class ColorSchemeSelection : MonoBehaviour {
		
		public GameObject Template;
		public List<ColorSchemeButton> Buttons;

		/// <summary>
		/// Null means no override, and SetScheme then uses the layout manager's scheme.
		/// </summary>
		public static ColorSchemeData Scheme { get; private set; }

		public RunManager Run => RunManager.Instance;

		public void Awake () {
			this.Template.SetActiveState(false);
			this.GenerateButtons();
		}

		private void GenerateButtons() {
			this.Buttons = new List<ColorSchemeButton>();
			LevelLayoutManager layout_manager = this.Run.GetComponent<LevelLayoutManager>();
			Transform parent = this.Template.transform.parent;

			ColorSchemeMap scheme_map = layout_manager.SchemeMap;
			for(int i = 0; i < scheme_map.AvailableSchemes.Count; i += 1) {
				ColorSchemeData scheme = scheme_map.AvailableSchemes[i];
				GameObject button_entity = Object.Instantiate(this.Template);
				button_entity.transform.SetParent(parent);
				button_entity.transform.SetLocalPositionZ(0f);
				button_entity.transform.localScale = this.Template.transform.localScale;
				button_entity.SetActive(true);
				
				button_entity.AddComponent<ColorSchemeButton>()
					.Initialize(i, scheme);
				button_entity.GetComponent<Button>().onClick.AddListener(() => {
					this.HandleSelected(button_entity);
				});
				
				this.Buttons.Add(button_entity.GetComponent<ColorSchemeButton>());
			}
		}

		private void HandleSelected(GameObject sender) {
			foreach(ColorSchemeButton button in this.Buttons) {
				bool selected = button.gameObject == sender;
				// Clicking the scheme that is already selected deselects it, turns the button
				// white and clears the override.
				if(selected && ColorSchemeSelection.Scheme == button.Scheme) {
					selected = false;
					ColorSchemeSelection.Scheme = null;
				}

				button.GetComponent<Image>().color = selected ? Color.yellow : Color.white;
				// Only the selected button writes the scheme; the others leave it unchanged, so
				// the loop order does not matter.
				ColorSchemeSelection.Scheme = selected ? button.Scheme : ColorSchemeSelection.Scheme;
			}

			this.SetScheme();
		}

		private void SetScheme () {
			LevelLayoutManager layout_manager = this.Run.GetComponent<LevelLayoutManager>();
			ColorSchemeData scheme = ColorSchemeSelection.Scheme ?? layout_manager.ColorScheme;
			RenderSettings.fogColor = scheme.FogColor;
			this.Run.GetComponent<LevelCamaraManager>().MainCamera.GetComponent<Camera>().backgroundColor = scheme.BackgroundColor;
			foreach(GameObject segment in layout_manager.Layout) {
				segment.GetComponent<Segment>().UpdateScheme(scheme);
			}
		}
	}
}
