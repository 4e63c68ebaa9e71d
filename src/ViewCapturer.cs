using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Captured when its life reaches 0: sends OnCaptured with its own object to its receivers, once.
/// After Off() it sends nothing.
/// </summary>
public class ViewCapturer : MonoBehaviour {
    public int life = 1;
    private List<GameObject> receivers = new List<GameObject>();
    private bool off;

    public void InitReceiver(GameObject receiver) {
        receivers.Add(receiver);
    }

    public void Off() {
        off = true;
    }

    void Update() {
        if (off || life > 0) return;
        off = true;
        foreach (var r in receivers) {
            r.SendMessage("OnCaptured", gameObject);
        }
    }
}
