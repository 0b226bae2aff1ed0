/*
 * Applies a color scheme to a segment by walking every Transform beneath it. An object tagged
 * Floor gets the floor material on its own renderers. An object tagged Enemy gets the obstacle
 * material on every renderer in its subtree.
 */
using CoinRush.Data;
using UnityEngine;

namespace CoinRush.Extensions
{
  public static class SegmentColorExtensions
  {
    public static Segment UpdateScheme(this Segment segment, ColorSchemeData scheme)
    {
      var entities = segment.GetComponentsInChildren<Transform>();

      for (int i = 0; i < entities.Length; i++)
      {
        var entity = entities[i];

        if (entity.CompareTag("Floor"))
        {
          UpdateMaterial(entity, scheme.FloorMaterial);
        }

        if (entity.CompareTag("Enemy"))
        {
          UpdateChildMaterials(entity, scheme.ObstacleMaterial);
        }
      }

      return segment;
    }

    public static void UpdateChildMaterials(Transform target, Material material)
    {
      var renderers = target.GetComponentsInChildren<Renderer>();
      foreach (var renderer in renderers)
      {
        // Setting renderer.material gives each renderer its own material instance instead of
        // changing the shared asset.
        renderer.material = material;
      }
    }

    public static void UpdateMaterial(Transform target, Material material)
    {
      var renderers = target.GetComponents<Renderer>();
      foreach (var renderer in renderers)
      {
        renderer.material = material;
      }
    }
  }
}
