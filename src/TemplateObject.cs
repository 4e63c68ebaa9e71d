/*
 * Switches a template's parts on and off together. Direction setups, point ways and trigger waves
 * are switched by GameObject, and FPS controllers by component.
 */
using UnityEngine;

public class TemplateObject : MonoBehaviour
{
    public bool isEnabledOnAwake;
    DirectionSetuper[] ds;
    ZombiePointWay[] zpw;
    ZombieTriggerWave[] ztw;
    DiveFPSControllerCSh[] dc;

    void Awake()
    {
        // The parts are cached once in Awake, so parts deactivated here stay reachable for
        // IsEnabled(true) even though GetComponentsInChildren skips inactive objects.
        ds = gameObject.GetComponentsInChildren<DirectionSetuper>();
        zpw = gameObject.GetComponentsInChildren<ZombiePointWay>();
        ztw = gameObject.GetComponentsInChildren<ZombieTriggerWave>();
        dc = gameObject.GetComponentsInChildren<DiveFPSControllerCSh>();

        if (!isEnabledOnAwake) IsEnabled(false);
    }

    public void IsEnabled(bool e)
    {
        foreach (var d in ds) d.gameObject.SetActive(e);
        foreach (var z in zpw) z.gameObject.SetActive(e);
        foreach (var z in ztw) z.gameObject.SetActive(e);
        foreach (var d in dc) d.enabled = e;
    }
}
