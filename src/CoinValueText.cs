using UnityEngine;

/// <summary>
/// The "+N" over a picked coin. It floats up and destroys itself.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class CoinValueText : MonoBehaviour
{
    public float floatSpeed = 2f;
    public float lifeTime = 1f;

    public int CoinValue
    {
        set { this.GetComponent<TextMesh>().text = "+" + value; }
    }

    void Start()
    {
        Destroy(this.gameObject, this.lifeTime);
    }

    void Update()
    {
        this.transform.position += Vector3.up * (this.floatSpeed * Time.deltaTime);
    }
}
