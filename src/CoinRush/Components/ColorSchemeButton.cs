/*
 * Stores a color scheme and its list position on a button, naming both the object and its child
 * label after the scheme.
 */
using CoinRush.Data;
using UnityEngine;
using UnityEngine.UI;

namespace CoinRush.Components {
    public class ColorSchemeButton : MonoBehaviour
    {
		public int Index;
		public ColorSchemeData Scheme;
		
        public ColorSchemeButton Initialize(int index, ColorSchemeData scheme) {
            this.name = scheme.name;
            this.Index = index;
            this.Scheme = scheme;
            this.GetComponentInChildren<Text>().text = scheme.name;
			return this;
		}
	}
}
