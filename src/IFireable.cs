/// <summary>
/// Objects that react when a weapon's shot hits them.
/// </summary>
public interface IFireable {
    void OnFire(SimpleWeapon wpn);
}
