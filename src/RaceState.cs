/// <summary>
/// Pending during the start countdown, Ongoing once the bats fly.
/// </summary>
public enum RaceState {
    Pending,
    Ongoing,
}
