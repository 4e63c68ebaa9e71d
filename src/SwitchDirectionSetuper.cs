/*
 * Direction setup subtype that holds left and right transforms but has no behaviour.
 */
using UnityEngine;

public class SwitchDirectionSetuper : DirectionSetuper {
    public Transform left;
    public Transform right;
}
