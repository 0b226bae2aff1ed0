/*
 * An empty marker component with no members of its own.
 */
using CoinRush.Data;
using UnityEngine;

namespace CoinRush.Components {
    public class SegmentEnd : MonoBehaviour {

	}
}
