/*
 * Runs the sewing minigame. NewGame resets state and tints the cloth for a CustomerCloth. Then, on
 * each frame while gameStart is set, the path scrolls upward at a speed that eases toward the
 * paddle's pressed or released target. Paddle left and right nudge the path sideways, and trigger
 * contacts call Done on the touched Strappo. Once the path passes 22 units, GameOver scores the
 * job as elapsed time plus one per Strappo still visible, clears needSew and hands the cloth back
 * to queueArella.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tailor : MonoBehaviour
{
    /// <summary>
    /// Fetched in Awake from the same GameObject; its press, release, left and right events drive
    /// all player input here.
    /// </summary>
    private PaddleControl paddleControl;
    public GameObject lineGO;
    public GameObject pathGO;

    public float pressSpeed;
    public float shiftStep;

    private float currentSpeed;
    /// <summary>
    /// targetSpeed is set only by the paddle press and release events; currentSpeed chases it in
    /// UpdatePosition.
    /// </summary>
    private float targetSpeed;

    public Vector2 offset = new Vector2(0, 0);

    public bool gameOver = false;
    public bool gameStart = false;

    public SpriteRenderer tessuto;
    public SpriteRenderer splashScreen;
    public SpriteRenderer spunta;

    private float startingTime;
    public float jobTime;
    private CustomerCloth currentCustomerCloth;
    public QueueArella queueArella;

    public AudioClip SFXInizio;
    public AudioClip SFXPunto;
    public AudioClip SFXFine;
    /// <summary>
    /// Holds the last value of Mathf.Round(offset.y * 3), so one stitch sound plays each time the
    /// path crosses a third of a unit.
    /// </summary>
    public float lastIntY;

    void Awake()
    {
        paddleControl = GetComponent<PaddleControl>();
        paddleControl.onPress += OnStart;
        paddleControl.onRelease += OnStop;
        paddleControl.onRight += OnRight;
        paddleControl.onLeft += OnLeft;
        gameOver = false;
        gameStart = false;
        spunta.enabled = false;
    }
    // Start is called before the first frame update
    void Start()
    {
    }

    public void NewGame(CustomerCloth customerCloth)
    {
        queueArella.PlaySound(SFXInizio);
        currentCustomerCloth = customerCloth;
        ClothType clothType = customerCloth.clothType;
        spunta.enabled = false;
        startingTime = Time.time;
        jobTime = 0;
        offset = new Vector2(0, 0);
        currentSpeed = 0;
        targetSpeed = 0;
        lastIntY = 0;

        // Resets every Strappo below this object, so the previous job's state does not carry into
        // this job's penalty count.
        foreach (Strappo sp in GetComponentsInChildren<Strappo>())
        {
            sp.Reset();
        }
        switch (clothType)
        {
            case ClothType.batman:
                // Channel values are written out of 255 and divided down to the 0–1 range Color
                // expects.
                tessuto.color = new Color(148f / 255, 128f / 255, 107f / 255);
                break;
            case ClothType.bimba:
                tessuto.color = new Color(163f / 255, 199f / 255, 221f / 255);
                break;
            case ClothType.kilt:
                tessuto.color = new Color(194f / 255, 44f / 255, 48f / 255);
                break;
            case ClothType.palombaro:
                tessuto.color = new Color(165f / 255, 152f / 255, 96f / 255);
                break;
            case ClothType.templare:
                tessuto.color = new Color(45f / 255, 47f / 255, 47f / 255);
                break;
            case ClothType.topolino:
                tessuto.color = new Color(170f / 255, 32f / 255, 42f / 255);
                break;
        }

        spunta.enabled = false;
        splashScreen.enabled = false;
        gameOver = false;
        gameStart = true;
    }
    private void UpdatePosition()
    {
        if (targetSpeed != currentSpeed)
        {
            // Closes 2% of the remaining gap per frame, not scaled by deltaTime. From 0 toward a
            // target of 0.1, the first frame gives 0.002.
            currentSpeed = Mathf.Lerp(currentSpeed, targetSpeed, 0.02f);
        }
        offset.y += currentSpeed;
        // For example, offset.y moving from 0.15 to 0.2 takes offset.y * 3 from 0.45 to 0.6, which
        // rounds from 0 to 1 and plays one sound.
        if (lastIntY != Mathf.Round(offset.y * 3))
        {
            lastIntY = Mathf.Round(offset.y * 3);
            queueArella.PlaySound(SFXPunto);
        }
        pathGO.transform.localPosition = offset;
        if (offset.y > 22)
        {
            GameOver();
        }
    }
    private void GameOver()
    {
        // The guard makes the sound, splash and scoring happen at most once per job.
        if (gameStart)
        {
            queueArella.PlaySound(SFXFine);
            splashScreen.enabled = true;
            spunta.enabled = true;
            iTween.ScaleFrom(spunta.gameObject,
                iTween.Hash("time", 1f, "scale", Vector3.zero, "easetype", iTween.EaseType.easeOutBounce)
                );
            gameStart = false;
            gameOver = true;
            jobTime = Time.time - startingTime;

            // Each Strappo whose sprite is still enabled adds 1 to jobTime as a penalty.
            foreach (Strappo sp in GetComponentsInChildren<Strappo>())
            {
                if (sp.spriteRenderer.enabled)
                {
                    jobTime++;
                }
            }
            currentCustomerCloth.needSew = false;
            currentCustomerCloth.totalTime += jobTime;
            queueArella.AddEle(currentCustomerCloth);
        }
    }
    private void OnStart()
    {
        targetSpeed = pressSpeed;
    }
    private void OnStop()
    {
        targetSpeed = 0;
    }
    private void OnLeft()
    {
        offset.x -= shiftStep;
    }
    private void OnRight()
    {
        offset.x += shiftStep;
    }
    void Update()
    {
        if (gameStart)
        {
            UpdatePosition();
        }
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        // Expects whatever enters the trigger to carry a Strappo component.
        collision.gameObject.GetComponent<Strappo>().Done();
    }
}
