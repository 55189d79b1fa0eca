using UnityEngine;

/// <summary>
/// A fuel pack on the road. Picked up by the car body, it refuels the car.
/// </summary>
public class FuelPack : PickableItem
{
    public float fuel;

    public override void OnTriggerEnter(Collider other)
    {
        if (other.tag == "BodyCar")
        {
            SingletonManager.Instance.carController.AddFuel(this.fuel);
        }
        base.OnTriggerEnter(other);
    }
}
