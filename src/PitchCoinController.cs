using UnityEngine;

/// <summary>
/// Coins picked in quick succession sound higher and higher, up to a cap. After a pause the pitch
/// starts again.
/// </summary>
public class PitchCoinController : MonoBehaviour
{
    public float basePitch = 1f;
    public float pitchStep = 0.1f;
    public float maxPitch = 2f;
    public float timeToReset = 0.5f;

    float pitch;
    float lastCoinTime = float.NegativeInfinity;

    public float IncreasePitch()
    {
        if (Time.time - this.lastCoinTime > this.timeToReset)
        {
            this.pitch = this.basePitch;
        }
        else
        {
            this.pitch = System.Math.Min(this.pitch + this.pitchStep, this.maxPitch);
        }
        this.lastCoinTime = Time.time;
        return this.pitch;
    }
}
