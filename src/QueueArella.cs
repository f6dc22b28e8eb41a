/*
 * Holds the ordered queue of cloths waiting at the selector, along with their hanger visuals.
 * AddEle appends a cloth and spawns its AppesoEle, and RemoveCurrent drops the front one. Both
 * then call UpdateQueue, which tweens hangers into their slots and pushes a new front cloth to
 * Selector.SetupCloth.
 */
using System.Collections.Generic;
using UnityEngine;

public class QueueArella : MonoBehaviour
{
    public List<CustomerCloth> queue = new List<CustomerCloth>();
    public GameObject appesoGO;
    public CustomerCloth currentCustomerCloth;

    public Selector selector;

    public SoundEle soundEle;
    public AudioClip SFXScannato;
    // Start is called before the first frame update
    void Start()
    {
        Registry.queueArella = this;
    }

    public void AddEle(CustomerCloth customerCloth) {
        PlaySound(SFXScannato);
        queue.Add(customerCloth);

        GameObject newAppesoEleGO = Instantiate(appesoGO);
        newAppesoEleGO.transform.parent = transform;
        AppesoEle newAppesoEle = newAppesoEleGO.GetComponent<AppesoEle>();
        newAppesoEle.Setup(customerCloth.clothType);
        newAppesoEle.SetDepth(100-queue.Count);
        customerCloth.appesoEle = newAppesoEle;
        UpdateQueue();
    }

    public void RemoveCurrent() {
        Destroy(queue[0].appesoEle.gameObject);
        // Clearing this makes UpdateQueue set up whatever cloth is at the front on the Selector
        // again.
        currentCustomerCloth = null;
        queue.Remove(queue[0]);
        UpdateQueue();
    }

    public void UpdateQueue() {
        for (int i = 0; i < queue.Count; i++) {
            queue[i].appesoEle.SetDepth(100 - i);
            // Slot i sits at local x -6 + 2i with sorting order 100 - i, so the front hanger draws
            // on top. For example, i = 3 goes to x 0 at order 97. Only hangers not already in
            // their slot are tweened, with a swing to 20 degrees and back.
            if (queue[i].appesoEle.gameObject.transform.localPosition.x != (-6f + i * 2))
            {
                iTween.MoveTo(queue[i].appesoEle.gameObject, iTween.Hash("position", new Vector3(-6 + i*2, 3.2f,0), "time", 1f, "easetype", iTween.EaseType.easeInOutSine, "islocal", true));
                iTween.RotateTo(queue[i].appesoEle.gameObject, iTween.Hash("z", 20, "time", 0.45f, "easetype", iTween.EaseType.easeOutSine, "islocal", true));
                iTween.RotateTo(queue[i].appesoEle.gameObject, iTween.Hash("z", 0, "delay", 0.6f, "time", 0.5f, "easetype", iTween.EaseType.easeInSine, "islocal", true));
            }
        }

        if (queue.Count > 0 && currentCustomerCloth != queue[0]) {
            currentCustomerCloth = queue[0];
            selector.SetupCloth(currentCustomerCloth);
        }
    }


    // Update is called once per frame
    void Update()
    {
    }

    public void PlaySound(AudioClip audioClip) {
        Instantiate(soundEle, Camera.main.transform.position, Quaternion.identity).Setup(audioClip);
    }

}
