using UnityEngine;

/// <summary>
/// Marks a module's road.
/// </summary>
public class RoadType : MonoBehaviour
{
}
