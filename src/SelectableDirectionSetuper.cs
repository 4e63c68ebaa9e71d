using UnityEngine;

/// <summary>
/// Direction setup subtype that adds nothing to its base class.
/// </summary>
public class SelectableDirectionSetuper : DirectionSetuper {

}
