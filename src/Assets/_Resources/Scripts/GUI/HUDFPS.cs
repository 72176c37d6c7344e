/*
 * Averages the per-frame FPS over each updateInterval, then publishes it as text along with a
 * colour band for a display elsewhere. No drawing happens here.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour 
{
    
    public float updateInterval = 0.5f;
    
    private float accum; // FPS accumulated over the interval
    private int frames; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    public string currentFPS;
    public Color currentFPSColor;
    
    void Start() {
        timeleft = updateInterval;
    }
    
    void Update()
    {
        timeleft -= Time.deltaTime;
        // Per-frame rate scaled by timeScale: a 0.02s frame at scale 1 adds 50.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        
        if (timeleft <= 0.0) {
            float fps = accum / frames;
            currentFPS = System.String.Format("{0:F2} FPS", fps);
            
            // Below 10 is red, below 30 yellow, and 30 or more green.
            if (fps < 10)
            {
                currentFPSColor = Color.red;
            }
            else if (fps < 30)
            {
                currentFPSColor = Color.yellow;
            }
            else
            {
                currentFPSColor = Color.green;
            }

            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
}
