/// <summary>
/// NORMAL carries an item by its origin; GRAB_POINT by the spot where it was grabbed.
/// </summary>
public enum CarryMode { NORMAL, GRAB_POINT }
