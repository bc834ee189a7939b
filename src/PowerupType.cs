/// <summary>
/// What a powerup does when collected; None marks an empty weapon slot.
/// </summary>
public enum PowerupType {
    None,
    Instaboost,
    InfiniteSonar,
    ConcentratedSonar,
    GiantCrystalizedPoop,
}
