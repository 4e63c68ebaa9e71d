/// <summary>
/// The guns of the cabinet; the first is the default.
/// </summary>
public enum WeaponType {
    Pistol,
    Shotgun,
    Rifle
}
