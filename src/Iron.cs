/*
 * Runs the ironing mini-game. Selector calls NewGame with a cloth, which shows the matching
 * garment, resets its Piega children, puts the iron back at its start and sets gameStart. While
 * gameStart holds, Update moves the iron by mouse deltas inside the limit markers and keeps this
 * object's trigger collider on it. Each frame of overlap damages the Piega touched and checks
 * whether every Piega sprite is hidden. When they all are, GameOver records the elapsed time on
 * the cloth, clears needIron and sends the cloth back to QueueArella.
 */
using UnityEngine;

public class Iron : MonoBehaviour
{
    public bool gameStart;
    public GameObject splashGO,check;
    public GameObject batman, bimba, topolino, palombaro, crociato, kilt;
    public GameObject ferro;

    private Vector2 lastMousePosition;
    private Vector3 ferroStartingPosition;
    private ClothType currentClothType;
    private GameObject currentClothGO;
    private BoxCollider2D boxCollider2D;
    private float startingTime;
    public float jobTime;
    private CustomerCloth currentCustomerCloth;
    public QueueArella queueArella;

    public AudioClip SFXInizio, SFXFine;
    public bool reverseX, reverseY;

    public ParticleSystem ps;
    public GameObject limitTR, limitBL;

    private void Awake()
    {
        gameStart = false;
        check.SetActive(false);
        boxCollider2D = GetComponent<BoxCollider2D>();
    }
    // Start is called before the first frame update
    void Start()
    {
        ferroStartingPosition = ferro.transform.localPosition;
        // Locking the cursor keeps Mouse X and Mouse Y deltas coming without the pointer leaving
        // the window.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    public void NewGame(CustomerCloth customerCloth) {
        currentCustomerCloth = customerCloth;
        ClothType clothType = customerCloth.clothType;
        check.SetActive(false);
        startingTime = Time.time;
        jobTime = 0;
        splashGO.SetActive(false);
        ferro.transform.localPosition = ferroStartingPosition;
        currentClothType = clothType;
        batman.SetActive(clothType == ClothType.batman);
        bimba.SetActive(clothType == ClothType.bimba);
        topolino.SetActive(clothType == ClothType.topolino);
        palombaro.SetActive(clothType == ClothType.palombaro);
        crociato.SetActive(clothType == ClothType.templare);
        kilt.SetActive(clothType == ClothType.kilt);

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

        foreach (Piega piega in currentClothGO.GetComponentsInChildren<Piega>()) {
            piega.Reset();
        }
        gameStart = true;
        queueArella.PlaySound(SFXInizio);
    }

    private void UpdateFerro() {
        // Mouse deltas are divided by 5 and optionally negated. A Mouse X of 1 moves the iron
        // +0.2, or -0.2 with reverseX set.
        ferro.transform.localPosition = new Vector3(ferro.transform.localPosition.x + (Input.GetAxis("Mouse X") / 5) * (reverseX?-1:1), ferro.transform.localPosition.y + (Input.GetAxis("Mouse Y")/ 5) * (reverseY ? -1 : 1),0);

        // Clamping with Max against limitBL and then Min against limitTR keeps the iron inside the
        // rectangle the two markers span.
        ferro.transform.localPosition = new Vector3(Mathf.Max(ferro.transform.localPosition.x, limitBL.transform.localPosition.x), Mathf.Max(ferro.transform.localPosition.y, limitBL.transform.localPosition.y), 0);
        ferro.transform.localPosition = new Vector3(Mathf.Min(ferro.transform.localPosition.x, limitTR.transform.localPosition.x), Mathf.Min(ferro.transform.localPosition.y, limitTR.transform.localPosition.y), 0);

        // The collider offset is moved to the iron's position so that trigger overlaps follow the
        // iron sprite.
        boxCollider2D.offset = ferro.transform.localPosition;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
    }

    private void OnTriggerStay2D(Collider2D collision)
    {


        if (collision.gameObject.GetComponent<Piega>().Damage()) {
            // Particles are emitted only on frames where Damage returns true.
            ps.Emit(5);
            
        }
        CheckVictory();
    }

    private void CheckVictory() {
        // Victory is checked only while gameStart holds, so GameOver runs once per job.
        if (gameStart) {
            bool win = true;
            foreach (Piega piega in currentClothGO.GetComponentsInChildren<Piega>()) {
                if (piega.spriteRenderer.enabled) {
                    win = false;
                }
            }
            if (win) {
                queueArella.PlaySound(SFXFine);
                GameOver();
            }
        }
    }

    void GameOver() {
        gameStart = false;
        splashGO.SetActive(true);
        check.SetActive(true);
        iTween.ScaleFrom(check, iTween.Hash("time", 1f, "scale", Vector3.zero, "easetype", iTween.EaseType.easeOutBounce));
        // jobTime is the number of seconds since NewGame. It is added to totalTime, which Selector
        // subtracts from the cloth's value at checkout.
        jobTime = Time.time - startingTime;
        currentCustomerCloth.needIron = false;
        currentCustomerCloth.totalTime += jobTime;
        queueArella.AddEle(currentCustomerCloth);
    }

    // Update is called once per frame
    void Update()
    {
        if (gameStart) {
            UpdateFerro();
        }
    }
}
