/*
 * The player's vehicles; TharsisCar is the default a new player drives, None means no vehicle.
 */
public enum VehicleType
{
    TharsisCar = 0,
    SpeedCar,
    PickupCar,
    Forklift,
    None
}
