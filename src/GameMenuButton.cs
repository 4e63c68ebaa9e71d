/*
 * A World3DButton subclass that adds no members of its own.
 */
using UnityEngine;

public class GameMenuButton:World3DButton
{
}
