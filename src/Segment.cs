using UnityEngine;

/// <summary>
/// One piece of a level. Pieces are chained so each StartPos meets the previous EndPos.
/// </summary>
public class Segment : MonoBehaviour
{
    public Transform StartPos;
    public Transform EndPos;
}
