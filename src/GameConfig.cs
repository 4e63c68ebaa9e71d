/// <summary>
/// Settings that outlive a level load.
/// </summary>
public static class GameConfig {
    public static PlayerStats PlayerStats = new PlayerStats();
    public static WeaponType CurrentWeapon;
    public static bool finishLevel;
}
