using UnityEngine;

/// <summary>
/// Something on the road that the car body picks up: it plays its sound at soundPitch and hides.
/// </summary>
public class PickableItem : MonoBehaviour
{
    public AudioClip sound;
    public float soundPitch = 1f;

    protected virtual void Start()
    {
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.tag == "BodyCar")
        {
            SingletonManager.Instance.audioManager.Play(this.sound, this.transform.position, false).pitch = this.soundPitch;
            this.gameObject.SetActive(false);
        }
    }
}
