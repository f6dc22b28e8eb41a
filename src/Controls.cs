/*
 * Turns text input, such as a scanner typing a barcode, into one onCode event per line. Characters
 * are buffered while they keep arriving, and a trailing newline or carriage return fires the event
 * and clears the buffer.
 */
using UnityEngine.Events;
using UnityEngine;

public class Controls : MonoBehaviour
{
    public delegate void BarCodeEvent();
    public event BarCodeEvent onCode;
    

    private string currentCode;
    private float lastReceivedInput;
    public float timeDelay = 0.1f;
    // Start is called before the first frame update
    void Start()
    {
        currentCode = "";
    }

    // Update is called once per frame
    void Update()
    {
        // A pause longer than timeDelay (0.1 s by default) drops a partial code before new input
        // is added.
        if (Time.time > lastReceivedInput + timeDelay)
        {
            currentCode = "";
        }

        if (Input.inputString != "") {
            currentCode += Input.inputString;
            lastReceivedInput = Time.time;
        }

        if (currentCode != "") {
            if (currentCode[currentCode.Length - 1] == '\n' || currentCode[currentCode.Length - 1] == '\r') {
                if (onCode != null) {
                    onCode();
                }
                currentCode = "";
            }
        }
    }
}
