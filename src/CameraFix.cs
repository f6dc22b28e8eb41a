using UnityEngine;

public class CameraFix : MonoBehaviour
{
    private void Start()
    {
        // Orthographic sorting orders overlapping transparent sprites by depth, not by distance to
        // the camera.
        GetComponent<Camera>().transparencySortMode = TransparencySortMode.Orthographic;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
