/*
 * Runs the washing minigame. NewGame shows only the garment object matching the CustomerCloth's
 * type and zeroes progress. Then, on each frame while gameStart is set, UpdateWash turns Space
 * releases into spin speed. That speed decays by a fixed drag and is clamped to maxSpeed. It
 * rotates the garment and accumulates into currentProgress, which also sizes the progress bar. At
 * 100 progress, GameOver shows the check, adds elapsed time to the cloth's totalTime, clears
 * needWash and hands the cloth to queueArella.
 */
using UnityEngine;

public class Wash : MonoBehaviour
{
    public bool gameStart;
    public GameObject splashGO;
    public GameObject check;
    public GameObject batman;
    public GameObject bimba;
    public GameObject topolino;
    public GameObject palombaro;
    public GameObject crociato;
    public GameObject kilt;
    public GameObject barGO;

    public float impulseSpeed;
    public float dragAmount;
    public float maxSpeed;
    private GameObject currentClothGO;
    private ClothType currentClothType;
    private float currentSpeed;
    private float targetSpeed;
    public float currentProgress;
    private float startingTime;
    public float jobTime;
    private CustomerCloth currentCustomerCloth;
    public QueueArella queueArella;

    public AudioClip SFXInizio;
    public AudioClip SFXImpulso;
    public AudioClip SFXFine;
    /// <summary>
    /// Holds the last value of Mathf.Round(currentProgress / 5); a change plays the impulse sound,
    /// about once every 5 progress points.
    /// </summary>
    private float lastIntProgress;
    void Awake()
    {
        gameStart = false;
        check.SetActive(false);
    }

    public void NewGame(CustomerCloth customerCloth)
    {
        queueArella.PlaySound(SFXInizio);
        currentCustomerCloth = customerCloth;
        ClothType clothType = customerCloth.clothType;
        check.SetActive(false);
        startingTime = Time.time;
        jobTime = 0;
        splashGO.SetActive(false);
        currentClothType = clothType;
        currentProgress = 0;
        currentSpeed = 0;
        targetSpeed = 0;
        lastIntProgress = 0;
        // Each known cloth type shows exactly one garment, and templare uses the crociato object.
        batman.SetActive(clothType == ClothType.batman);
        bimba.SetActive(clothType == ClothType.bimba);
        topolino.SetActive(clothType == ClothType.topolino);
        palombaro.SetActive(clothType == ClothType.palombaro);
        crociato.SetActive(clothType == ClothType.templare);
        kilt.SetActive(clothType == ClothType.kilt);
        // currentClothGO has to be the visible object, since UpdateWash rotates it.
        switch (currentClothType)
        {
            case ClothType.batman:
                currentClothGO = batman;
                break;
            case ClothType.bimba:
                currentClothGO = bimba;
                break;
            case ClothType.kilt:
                currentClothGO = kilt;
                break;
            case ClothType.palombaro:
                currentClothGO = palombaro;
                break;
            case ClothType.templare:
                currentClothGO = crociato;
                break;
            case ClothType.topolino:
                currentClothGO = topolino;
                break;
        }
        gameStart = true;
    }
    // Start is called before the first frame update
    void Start()
    {
    }
    private void UpdateWash()
    {
        if (Input.GetKeyUp(KeyCode.Space))
        {
            // GetKeyUp fires once per release, so holding Space gives a single impulse.
            targetSpeed += impulseSpeed;
        }
        // Drag is subtracted each frame while the target is positive. A value pushed just below
        // zero is reset to 0 on the next frame.
        if (targetSpeed > 0)
        {
            targetSpeed -= dragAmount;
        }
        else
        {
            targetSpeed = 0;
        }
        if (targetSpeed != currentSpeed)
        {
            currentSpeed = Mathf.Lerp(currentSpeed, targetSpeed, 0.02f);
        }
        // The clamp keeps the lerped speed between 0 and maxSpeed.
        currentSpeed = Mathf.Clamp(currentSpeed, 0, maxSpeed);
        // Progress grows by speed / 10000 per frame. At speed 200 that is 0.02 per frame, so 5000
        // frames to reach 100.
        currentProgress += currentSpeed / 10000f;
        // For example, progress 12.4 gives round(2.48) = 2 and 12.6 gives round(2.52) = 3, so the
        // sound plays once on crossing 12.5.
        if (lastIntProgress != Mathf.Round(currentProgress / 5))
        {
            lastIntProgress = Mathf.Round(currentProgress / 5);
            queueArella.PlaySound(SFXImpulso);
        }

        // The negative forward axis turns the garment clockwise by currentSpeed degrees per
        // second.
        currentClothGO.transform.Rotate(-Vector3.forward * currentSpeed * Time.deltaTime);
        // Bar width reaches 7.5 at 100 progress, so 50 progress gives 3.75.
        barGO.transform.localScale = new Vector3(currentProgress / 100 * 7.5f, 1, 1);
        if (currentProgress >= 100)
        {
            GameOver();
        }
    }

    private void GameOver()
    {
        // The guard records the result only once per job.
        if (gameStart)
        {
            queueArella.PlaySound(SFXFine);
            gameStart = false;
            splashGO.SetActive(true);
            check.SetActive(true);
            iTween.ScaleFrom(check,
                iTween.Hash("time", 1f, "scale", Vector3.zero, "easetype", iTween.EaseType.easeOutBounce)
                );
            // jobTime is the elapsed time since NewGame, with no penalty added.
            jobTime = Time.time - startingTime;
            currentCustomerCloth.needWash = false;
            currentCustomerCloth.totalTime += jobTime;
            queueArella.AddEle(currentCustomerCloth);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (gameStart)
        {
            UpdateWash();
        }
    }
}
public enum ShopLocation { newCustomer, preSelector, onSelector, wash, sew, iron }
