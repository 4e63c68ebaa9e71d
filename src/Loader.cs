/*
 * Loads scenes by name through Application.LoadLevel, with a shortcut for the Hideout scene.
 */
using UnityEngine;

public static class Loader {
    public const string Hideout = "Hideout";

    public static void LoadHideout() {
        LoadLevel(Hideout);
    }

    public static void LoadLevel(string name) {
        Application.LoadLevel(name);
    }
}
