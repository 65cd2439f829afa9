/// <summary>
/// What the car is doing. MoveForward comes first, so a car that has not set its state yet drives
/// forward.
/// </summary>
public enum CarState { MoveForward, Drifting }
