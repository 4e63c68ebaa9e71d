/// <summary>
/// Holds the Player tag string as a shared static value.
/// </summary>
public class Tags {

    public static readonly string player = "Player";

}
