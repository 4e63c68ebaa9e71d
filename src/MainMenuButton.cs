/*
 * A World3DButton whose gaze progress drives its material's _Cutoff and swaps the child's
 * material; its action loads the level named LoadLevelName.
 */
using UnityEngine;

public class MainMenuButton : World3DButton
{
    public Material idle, enter;
    public string LoadLevelName;
    public override void Progress(float progress)
    {
        GetComponent<Renderer>().material.SetFloat("_Cutoff",progress);
        // Uses the enter material while filling, and idle at 1 or more.
        if (progress < 1)
        {
            transform.GetChild(0).GetComponent<Renderer>().material = enter;
        }
        else
        {
            transform.GetChild(0).GetComponent<Renderer>().material = idle;
        }
    }

    public override void ButtonAction()
    {
        Application.LoadLevel(LoadLevelName);
    }
}
