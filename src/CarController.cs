using UnityEngine;

/// <summary>
/// The player's car. The gas drives it forward while the level is starting or playing, and the
/// tank drains while playing. Crossing a fuel mark, and touching the ground after a flight, raise
/// the events that the level, the road and the score listen to.
/// </summary>
public class CarController : MonoBehaviour
{
    public enum currentCarState
    {
        driving,
        braking,
        broken
    }

    public delegate void OnCarEvent();
    public event OnCarEvent onLowFuel;
    public event OnCarEvent onHighFuel;
    public event OnCarEvent onLoseByFuel;
    public event OnCarEvent onLanding;

    public currentCarState carState;
    public float speed;

    public float maxFuel;
    public float fuel;
    public float fuelConsumption;
    public float lowFuel;
    public float highFuel;

    float airTime;
    public float AirTime
    {
        get { return airTime; }
    }
    bool flying;
    float takeOffTime;

    void Awake()
    {
        SingletonManager.Instance.carController = this;
        this.fuel = this.maxFuel;
    }

    void Update()
    {
        LevelController level = SingletonManager.Instance.levelController;
        bool running = level.currentLevelState == LevelController.LevelState.starting || level.currentLevelState == LevelController.LevelState.playing;
        float gas = Input.GetAxis("Vertical");

        if (running && gas > 0f && this.carState != currentCarState.braking && this.carState != currentCarState.broken)
        {
            if (level.currentLevelState == LevelController.LevelState.starting)
            {
                level.SwitchState(LevelController.LevelState.playing);
            }
            this.transform.position += Vector3.right * (gas * this.speed * Time.deltaTime);
        }

        if (level.currentLevelState == LevelController.LevelState.playing)
        {
            this.AddFuel(-this.fuelConsumption * Time.deltaTime);
        }
    }

    public void SwitchCarState(currentCarState newState)
    {
        this.carState = newState;
    }

    /// <summary>
    /// Keeps the tank between empty and maxFuel. Each event is raised once per crossing: below
    /// lowFuel, back above highFuel, and empty.
    /// </summary>
    public void AddFuel(float amount)
    {
        float before = this.fuel;
        this.fuel = System.Math.Max(0f, System.Math.Min(this.maxFuel, this.fuel + amount));

        if (before >= this.lowFuel && this.fuel < this.lowFuel && this.onLowFuel != null)
        {
            this.onLowFuel();
        }
        if (before <= this.highFuel && this.fuel > this.highFuel && this.onHighFuel != null)
        {
            this.onHighFuel();
        }
        if (before > 0f && this.fuel == 0f && this.onLoseByFuel != null)
        {
            this.onLoseByFuel();
        }
    }

    void OnCollisionExit()
    {
        this.flying = true;
        this.takeOffTime = Time.time;
    }

    void OnCollisionEnter()
    {
        if (this.flying)
        {
            this.flying = false;
            this.airTime = Time.time - this.takeOffTime;
            if (this.onLanding != null)
            {
                this.onLanding();
            }
        }
    }
}
