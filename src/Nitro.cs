using UnityEngine;

/// <summary>
/// Marks a module's nitro, which Module shows and hides.
/// </summary>
public class Nitro : MonoBehaviour
{
}
