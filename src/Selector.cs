/*
 * Drives the rotating selector dial. Paddle steps shift targetRotation by rotationStep, and Update
 * eases the dial toward it and reads the angle back into normalRotation. UpdateButton then lights
 * the option whose sector the dial points at, if the current cloth allows it. Releasing the paddle
 * calls SelectIt. This skips the front cloth to the back, checks it out, or hands it to the
 * tailor, iron or wash station. QueueArella feeds the front cloth in through SetupCloth.
 */
using UnityEngine;

public class Selector : MonoBehaviour
{

    private PaddleControl paddleControl;
    private float currentRotation, targetRotation;
    public float rotationStep = 1;
    public float normalRotation;
    // Start is called before the first frame update

    public GameObject upBTd, rightBTd, leftBTd, downBTd, skipBTd;
    public GameObject upBT, rightBT, leftBT, downBT, skipBT;

    public GameObject upBusy, rightBusy, leftBusy;

    public Tailor tailor;
    public Iron iron;
    public Wash wash;
    public QueueArella queueArella;
    public Customer customer;
    public CustomerCloth currentCustomerCloth;

    private float lastIntRotation;

    public AudioClip SFXgira, SFXSelezione, SFXConferma, SFXCassa, SFXNone;
    public ParticleSystem psMoney;

    private void Awake()
    {
        paddleControl = GetComponent<PaddleControl>();
        currentRotation = transform.eulerAngles.z;
        targetRotation = currentRotation;
        paddleControl.onRight += OnRotateRight;
        paddleControl.onLeft += OnRotateLeft;
        paddleControl.onRelease += SelectIt;
    }

    void Start()
    {
        
    }

    public void SetupCloth(CustomerCloth customerCloth) {
        currentCustomerCloth = customerCloth;
        // The d objects mark the options this cloth offers: a station for each pending need, and
        // checkout only once no needs remain.
        upBTd.SetActive(currentCustomerCloth.needWash);
        rightBTd.SetActive(currentCustomerCloth.needSew);
        leftBTd.SetActive(currentCustomerCloth.needIron);
        downBTd.SetActive(currentCustomerCloth.canCheckout());
    }

    public void ClearSelection() {
        currentCustomerCloth = null;
        upBTd.SetActive(false);
        rightBTd.SetActive(false);
        leftBTd.SetActive(false);
        downBTd.SetActive(false);
        skipBTd.SetActive(false);
        queueArella.PlaySound(SFXConferma);
    }

    public void OnRotateLeft() {
        targetRotation += rotationStep;
        // Wrapping keeps targetRotation within 0 to 360, so 355 + 10 becomes 5. LerpAngle then
        // takes the short way across the wrap.
        targetRotation = targetRotation > 360 ? targetRotation - 360 : targetRotation;
    }

    public void OnRotateRight()
    {
        targetRotation -= rotationStep;
        targetRotation = targetRotation < 0 ? targetRotation + 360 : targetRotation;
    }

    public void UpdateButton() {
        Debug.Log(currentRotation);

        skipBTd.SetActive(queueArella.queue.Count>1);

        // Each selection sound plays only on the frame its highlight turns on, because it is
        // tested before the highlight flags are updated below.
        if (!downBT.active && downBTd.active && normalRotation > 205 && normalRotation < 225) {
            queueArella.PlaySound(SFXSelezione);
        }

        if (!skipBT.active && skipBTd.active && normalRotation > 130 && normalRotation < 150)
        {
            queueArella.PlaySound(SFXSelezione);
        }

        if (!rightBT.active && rightBTd.active && normalRotation > 360 - 80 && normalRotation < 360 - 45)
        {
            queueArella.PlaySound(SFXSelezione);
        }

        if (!leftBT.active && leftBTd.active && normalRotation > 45 && normalRotation < 75)
        {
            queueArella.PlaySound(SFXSelezione);
        }

        if (!upBT.active && upBTd.active) {
            // The up sector straddles 0 degrees, so it is tested with OR: above 340 or below 20.
            if (normalRotation > 360 - 20 || normalRotation < 20) {
                queueArella.PlaySound(SFXSelezione);
            }
        }

        upBusy.SetActive(wash.gameStart);
        rightBusy.SetActive(tailor.gameStart);
        leftBusy.SetActive(iron.gameStart);

        // The sectors in degrees are down 205 to 225, skip 130 to 150, right 280 to 315, left 45
        // to 75 and up 340 to 20.
        downBT.active = downBTd.active && (normalRotation > 205 && normalRotation < 225);
        skipBT.active = skipBTd.active && (normalRotation > 130 && normalRotation < 150);
        rightBT.active = rightBTd.active && (normalRotation > 360 - 80 && normalRotation < 360 - 45);
        leftBT.active = leftBTd.active && (normalRotation > 45 && normalRotation < 75);
        upBT.active = upBTd.active && (normalRotation > 360-20 || normalRotation <20);
    }

    public void SelectIt()
    {
        if (currentCustomerCloth != null)
        {
            // Options are tried in a fixed order: skip, checkout, tailor, iron, wash. Skip keeps
            // the cloth in a local first because ClearSelection nulls currentCustomerCloth, then
            // adds it again at the back.
            if (skipBT.active)
            {
                CustomerCloth aggiungere = currentCustomerCloth;
                ClearSelection();
                queueArella.RemoveCurrent();
                queueArella.AddEle(aggiungere);
                return;
            }

            if (downBT.active)
            {
                // Earnings are value minus the time spent at stations. A value of 60 with a
                // totalTime of 25 adds 35.
                Registry.saldo += currentCustomerCloth.value - currentCustomerCloth.totalTime;
                ClearSelection();
                queueArella.RemoveCurrent();
                queueArella.PlaySound(SFXCassa);
                psMoney.Emit(20);

                // The final summary appears only when this checkout leaves the queue empty, no
                // customers remain and no station is busy.
                if (queueArella.queue.Count == 0 && customer.remainingCustomers == 0 && !iron.gameStart && !wash.gameStart && !tailor.gameStart) {
                    Registry.summaryFinal.gameObject.SetActive(true);
                    Registry.summaryFinal.Setup();
                }
                return;
            }

            if (rightBT.active && !tailor.gameStart)
            {
                // The station gets the cloth before it leaves the queue. A busy station instead
                // plays SFXNone and leaves the cloth in place.
                tailor.NewGame(currentCustomerCloth);
                ClearSelection();
                queueArella.RemoveCurrent();
                return;
            }

            if (rightBT.active && tailor.gameStart)
            {
                queueArella.PlaySound(SFXNone);
                return;
            }

            if (leftBT.active && !iron.gameStart)
            {
                iron.NewGame(currentCustomerCloth);
                ClearSelection();
                queueArella.RemoveCurrent();
                return;
            }

            if (leftBT.active && iron.gameStart)
            {
                queueArella.PlaySound(SFXNone);
                return;
            }

            if (upBT.active && !wash.gameStart)
            {
                wash.NewGame(currentCustomerCloth);
                ClearSelection();
                queueArella.RemoveCurrent();
                return;
            }

            if (upBT.active && wash.gameStart)
            {
                queueArella.PlaySound(SFXNone);
                return;
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (currentRotation != targetRotation)
        {
            // Moving 2% of the remaining angle each frame gives a slowing approach. The tick sound
            // plays on entering a new 10-degree bucket, for example from 14 to 16 degrees (rounded
            // 1 to 2).
            currentRotation = Mathf.LerpAngle(currentRotation, targetRotation, 0.02f);
            transform.eulerAngles = Vector3.forward * currentRotation;

            if (lastIntRotation != Mathf.Round(currentRotation/ 10)) {
                lastIntRotation = Mathf.Round(currentRotation / 10);
                queueArella.PlaySound(SFXgira);
            }
        }
        normalRotation = transform.eulerAngles.z;

        UpdateButton();
    }
}
