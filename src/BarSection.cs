/*
 * Stores a float value and one of four states. Assigning state activates only the matching one of
 * the black, red, yellow and green objects and deactivates the other three. Setting val changes
 * nothing visible.
 */
using UnityEngine;

public class BarSection : MonoBehaviour {
    public GameObject black;
    public GameObject red;
    public GameObject yellow;
    public GameObject green;

    private float _val;
    private State _state;

    public enum State {
        Black,
        Red,
        Yellow,
        Green,
    };

    public float val {
        get { return _val; }
        set { _val = value; }
    }

    public State state {
        get { return _state; }
        set {
            _state = value;

            black.SetActive(_state == State.Black);
            red.SetActive(_state == State.Red);
            yellow.SetActive(_state == State.Yellow);
            green.SetActive(_state == State.Green);
        }
    }
}
