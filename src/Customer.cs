/*
 * Runs the counter where customers arrive. Generate creates a random CustomerCloth, records it in
 * Registry, shows the matching garment with its barcode and plays the door sound. When Controls
 * raises onCode, ScanIt hands the shown cloth to Registry.clothQueue and QueueArella and hides it.
 * It then schedules the next customer after minTime to maxTime seconds until remainingCustomers
 * reaches zero. The first customer comes 1 to 3 seconds after Start.
 */
using UnityEngine;

public class Customer : MonoBehaviour
{
    public Controls controls;
    public Selector selector;
    public QueueArella queueArella;

    public GameObject batman, bimba, topolino, palombaro, crociato, kilt;
    public GameObject barCode;

    public CustomerCloth currentCustomerCloth;
    private GameObject currentClothGO;

    public AudioClip SFXporta;

    public int remainingCustomers = 7;
    public float minTime = 5;
    public float maxTime = 15;

    // Start is called before the first frame update
    void Start()
    {
        Invoke("Generate",Random.Range(1f,3f));
        controls.onCode += ScanIt;
    }

    public CustomerCloth GenerateNewCloth() {
        CustomerCloth customerCloth = new CustomerCloth();
        // Random.Range with int bounds excludes the upper bound, so 0..5 covers all six ClothType
        // values.
        customerCloth.clothType = (ClothType)Random.Range(0, 6);
        customerCloth.shopLocation = ShopLocation.newCustomer;


        // A fresh cloth has no needs, so this loop runs at least once and re-rolls until at least
        // one need is set. Each need is set with a chance of 3 in 6.
        while (customerCloth.canCheckout()) {
            customerCloth.needIron = Random.Range(0, 6) >= 3;
            customerCloth.needSew = Random.Range(0, 6) >= 3;
            customerCloth.needWash = Random.Range(0, 6) >= 3;
        }
        customerCloth.SetValue();

        return customerCloth;
    }

    private void Generate() {
        currentCustomerCloth = GenerateNewCloth();
        Registry.customerCloth.Add(currentCustomerCloth);
        ShowCloth();
        queueArella.PlaySound(SFXporta);
    }

    private void RemoveCloth() {
        batman.SetActive(false);
        bimba.SetActive(false);
        topolino.SetActive(false);
        palombaro.SetActive(false);
        crociato.SetActive(false);
        kilt.SetActive(false);
        barCode.SetActive(false);

        currentCustomerCloth = null;
    }

    private void ShowCloth() {
        batman.SetActive(currentCustomerCloth.clothType == ClothType.batman);
        bimba.SetActive(currentCustomerCloth.clothType == ClothType.bimba);
        topolino.SetActive(currentCustomerCloth.clothType == ClothType.topolino);
        palombaro.SetActive(currentCustomerCloth.clothType == ClothType.palombaro);
        crociato.SetActive(currentCustomerCloth.clothType == ClothType.templare);
        kilt.SetActive(currentCustomerCloth.clothType == ClothType.kilt);

        switch (currentCustomerCloth.clothType)
        {
            default:
                break;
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
        barCode.SetActive(true);
    }

    public void ScanIt() {
        // A scan with no garment on the counter is ignored, so a second code between customers
        // does nothing.
        if (currentCustomerCloth != null) {
            currentCustomerCloth.shopLocation = ShopLocation.preSelector;
            Registry.clothQueue.Add(currentCustomerCloth);
            queueArella.AddEle(currentCustomerCloth);
            RemoveCloth();
            // With the default of 7, the seventh scan brings the count to 0 and no further
            // customer is scheduled.
            remainingCustomers--;
            if (remainingCustomers > 0) {
                Invoke("Generate", Random.Range(minTime, maxTime));
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
