/*
 * Enemy is a Trap subclass with no members of its own.
 */
using UnityEngine;

public class Enemy : Trap {
}
