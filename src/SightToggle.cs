/*
 * Extends SightSwitch to raise onToggledEvent with its Id on each activation, and registers with
 * the assigned ToggleGroup during Init.
 */
using UnityEngine;

public class SightToggle : SightSwitch
{
    public string Id = "undefined"; 
    public event System.Action<string> onToggledEvent = (id) => { };

    public ToggleGroup ToggleGroup;

    protected override void onActivated()
    {
        base.onActivated();
        onToggledEvent(Id); 
    }

    protected override void Init()
    {
        base.Init();

        if (ToggleGroup != null)
        {
            ToggleGroup.RegisterToggle(this);
        }
    }


}
