/*
 * Asset for one color scheme: materials for obstacles and floor, plus the fog and background
 * colors.
 */
using UnityEngine;

namespace CoinRush.Data
{
	[CreateAssetMenu(fileName = "ColorScheme.asset", menuName = "[Coin Rush]/Color Scheme")]
  public class ColorSchemeData : ScriptableObject
  {
    public Material ObstacleMaterial;
    public Material FloorMaterial;
    public Color FogColor;
    public Color BackgroundColor;
  }
}
