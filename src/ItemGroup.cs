using UnityEngine;

/// <summary>
/// A group of pickups on a module. Each enable shows all its items again, so a recycled module has
/// its pickups back.
/// </summary>
public class ItemGroup : MonoBehaviour
{
    void OnEnable()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(true);
        }
    }
}
