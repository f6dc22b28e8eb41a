/*
 * Reads a rotary paddle as two digital axes plus a button and turns them into events. It raises
 * onRight or onLeft for each quarter turn and onPress or onRelease on button edges. Update polls
 * both every frame.
 */
using UnityEngine;

public class PaddleControl : MonoBehaviour
{
    public string paddleName = "Paddle1";
    public PaddleMoveState paddleMoveState;
    public PaddleOrientation paddleOrientation;

    public enum PaddleMoveState { Idle, MoveRight, MoveLeft };
    public enum PaddleOrientation { N, E , S , W};

    public bool pressed;
    private float b13, b15;

    private PaddleOrientation lastPaddleOrientation;

    public delegate void MoveEvent();
    public event MoveEvent onLeft;
    public event MoveEvent onRight;

    public event MoveEvent onPress;
    public event MoveEvent onRelease;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void Setup() {

    }

    // Update is called once per frame
    void UpdatePaddleOrientation()
    {
        b13 = Input.GetAxisRaw(paddleName + "Button13");
        b15 = Input.GetAxisRaw(paddleName + "Button15");

        // The two bits cycle with one bit changing per step: 00 N, 01 E, 11 S, 10 W. Axis values
        // other than exactly 0 or 1 leave the orientation unchanged.
        if (b13 == 0 && b15 == 0)
        {
            paddleOrientation = PaddleOrientation.N;
        }else if (b13 == 0 && b15 == 1)
        {
            paddleOrientation = PaddleOrientation.E;
        }else if (b13 == 1 && b15 == 1)
        {
            paddleOrientation = PaddleOrientation.S;
        }else if (b13 == 1 && b15 == 0)
        {
            paddleOrientation = PaddleOrientation.W;
        }

        if (lastPaddleOrientation != paddleOrientation)
        {
            // Enum values run from N=0 to W=3, so a step of +1, or the wrap from W to N (-3),
            // counts as right. For example, S(2) to W(3) fires onRight.
            if (paddleOrientation == lastPaddleOrientation + 1 || paddleOrientation == lastPaddleOrientation - 3) {
                paddleMoveState = PaddleMoveState.MoveRight;
                if (onRight != null)
                {
                    onRight();
                }
            }

            // A jump of two steps, such as N to S, matches neither test, fires nothing and leaves
            // paddleMoveState as it was.
            if (paddleOrientation == lastPaddleOrientation - 1 || paddleOrientation == lastPaddleOrientation + 3)
            {
                paddleMoveState = PaddleMoveState.MoveLeft;
                if (onLeft != null)
                {
                    onLeft();
                }
            }
        }
        else {
            paddleMoveState = PaddleMoveState.Idle;
        }
        lastPaddleOrientation = paddleOrientation;
    }

    private void UpdateButton() {
        // Comparing with the stored state makes onPress and onRelease fire once per change rather
        // than on every held frame.
        if (Input.GetButton(paddleName + "Button") != pressed)
        {
            pressed = Input.GetButton(paddleName + "Button");

            if (pressed)
            {
                if (onPress != null)
                {
                    onPress();
                }
            }
            else {
                if (onRelease != null)
                {
                    onRelease();
                }
            }
        }
    }

    void Update()
    {
        UpdatePaddleOrientation();
        UpdateButton();
    }

}
