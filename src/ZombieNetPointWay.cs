/*
 * A ZombiePointWay waypoint that also holds a NetTrap reference.
 */
using UnityEngine;

public class ZombieNetPointWay : ZombiePointWay
{
    public NetTrap netTrap;
}
