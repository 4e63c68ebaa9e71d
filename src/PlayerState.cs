/*
 * Holds the score in a static field. Each assignment also writes it to PlayerPrefs under Score,
 * while reads use only the field.
 */
using UnityEngine;

public class PlayerState
{
    static int _score = 0;

    public static int Score { 
        get{return _score;}
        set{ 
            _score = value;
            PlayerPrefs.SetInt("Score", _score); 
        } 
    }

    public static void Load()
    {
    }

    public static void Save()
    {
    }
}
