public class PlayerStats {
    public int MaxHealth = 10;
    /// <summary>
    /// Seconds before each regenerated health point.
    /// </summary>
    public float FullHealthRegenTime = 5f;
}
