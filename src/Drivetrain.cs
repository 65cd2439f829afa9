/// <summary>
/// Which wheels are driven; it decides the smoke, the wheel spin while drifting and the menu icons.
/// </summary>
public enum Drivetrain { FrontWheel, RearWheel, AllWheel }
