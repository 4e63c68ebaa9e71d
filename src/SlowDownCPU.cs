using UnityEngine;

/// <summary>
/// Load generator: while on, spends frame time on raycasts and raises their number while the frame
/// rate stays above 25.
/// </summary>
public class SlowDownCPU : MonoBehaviour
{
    int count;
    public bool work;
    bool changeWork = false;

    public float fps;
    private float timeleft;  // Left time for current interval
    private float accum;    // FPS accumulated over the interval
    private int frames;   // Frames drawn over the interval
    private float updateInterval;

    void Start()
    {
        count = 100;
        work = false;
        updateInterval = 0.5f;
        timeleft = updateInterval;
    }

    // Update is called once per frame
    void Update()
    {
        if (work)
        {
            for (int i = count; i > 0; i--)
            {
                Physics.Raycast(new Ray());
            }
        }

        timeleft -= Time.deltaTime;
        // timeScale divided by deltaTime: at timeScale 1, a 20 ms frame adds 50.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - start new interval
        if (timeleft <= 0.0)
        {
            fps = accum / frames;
            timeleft = updateInterval;
            accum = 0;
            frames = 0;

            if (fps > 25 && work)
            { 
                // Integer growth of 10% every half second: 100, 110, 121, 133.
                count += count/10;
            }
        }
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 150, 100), "work -> " + !work))
        {
            work = !work;
        }
    }
}
