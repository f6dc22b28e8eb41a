using UnityEngine;

public class MonitorControl : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Index 0 is always active; every extra connected display must be switched on.
        for (int i = 1; i < Display.displays.Length; i++) {
            Display.displays[i].Activate();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
