/*
 * Turns a segment's StartPos and EndPos into trigger gates: each gets a BoxCollider, the
 * SegmentMarkers layer and a SegmentStart or SegmentEnd component. Each call adds another collider
 * and marker, so it should run once per segment.
 */
using CoinRush.Components;
using HyperCasual.Extensions;
using UnityEngine;

namespace CoinRush.Extensions
{
  public static class SegmentMarkerExtensions
  {
    public static Segment AddMarkers(this Segment segment)
    {
      BoxCollider start_collider = segment.StartPos.gameObject.AddComponent<BoxCollider>();
      // A thin gate 10 wide, 100 tall and 1 deep across the path.
      start_collider.size = new Vector3(10, 100, 1);
      start_collider.isTrigger = true;
      start_collider.gameObject.SetLayer("SegmentMarkers");
      start_collider.gameObject.AddComponent<SegmentStart>();

      BoxCollider end_collider = segment.EndPos.gameObject.AddComponent<BoxCollider>();
      end_collider.size = new Vector3(10, 100, 1);
      end_collider.isTrigger = true;
      end_collider.gameObject.SetLayer("SegmentMarkers");
      end_collider.gameObject.AddComponent<SegmentEnd>();

      return segment;
    }
  }
}
