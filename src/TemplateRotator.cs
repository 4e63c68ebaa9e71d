/*
 * Cycles through template prefabs, keeping one instance at a time. Keys 2 and 3 step forward and
 * back with wraparound, and holding 1 enables the current instance's parts, which its own Awake
 * disables unless isEnabledOnAwake is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class TemplateRotator: MonoBehaviour {
    public List<TemplateObject> templateList;
    public TemplateObject obj;
    public int currentId = 0;
    
    
    void Update()
    {
        // GetKeyDown is true only in the frame the key goes down, so each press swaps the template
        // once.
        if (Input.GetKeyDown("2"))
        {
            ShowNext();
        }
        if (Input.GetKeyDown("3"))
        {
            ShowPrev();
        }
        // GetKey is true every frame the key is held, so IsEnabled(true) is applied again each
        // frame.
        if (Input.GetKey("1"))
        {
            ActiveteIt();
        }
    }

    public void ShowNext()
    {
        currentId ++;
        // Wraps past the end to 0; ShowPrev wraps below 0 to the last index.
        currentId = currentId >= templateList.Count ? 0 : currentId;
        ShowById(currentId);
    }

    public void ShowPrev()
    {
        currentId--;
        currentId = currentId < 0 ? templateList.Count-1 : currentId;
        ShowById(currentId);
    }

    public void ActiveteIt()
    {
        obj.IsEnabled(true);

    }

    void ShowById(int id)
    {
        if (obj != null)
        {
            // Destroy takes effect at the end of the frame, so the old and new instances overlap
            // for that frame.
            Destroy(obj.gameObject);
            obj = null;
        }
        obj= Instantiate(templateList[id]);
    }

    void Awake()
    {
        currentId = 0;
        ShowById(currentId);
    }

}
