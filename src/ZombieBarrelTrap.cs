/*
 * A Trap subclass that adds nothing, so it behaves as Trap does.
 */
using UnityEngine;

public class ZombieBarrelTrap : Trap {
}
