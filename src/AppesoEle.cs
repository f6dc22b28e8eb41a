/*
 * Shows one queued garment as a hanging sprite group. Setup turns on only the child matching the
 * cloth type and remembers it, and SetDepth gives every child sprite the same sorting order so
 * QueueArella can stack hangers front to back.
 */
using UnityEngine;

public class AppesoEle : MonoBehaviour
{
    public GameObject batman, bimba, topolino, palombaro, crociato, kilt;
    private GameObject currentClothGO;
    private ClothType currentClothType;

    private void Start()
    {
        transform.localScale = Vector3.one;
        // Each new hanger starts at local x 13 in its parent. QueueArella.UpdateQueue sees that
        // this differs from its slot and tweens it in from there.
        transform.localPosition = new Vector3(13, 3.2f, 0);
    }

    public void SetDepth(int depth) {
        // Inactive children are skipped by default, so only the garment Setup turned on gets the
        // new order.
        foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>()) {
            spriteRenderer.sortingOrder = depth;
        }
    }

    public void Setup(ClothType clothType) {
        currentClothType = clothType;
        batman.SetActive(clothType==ClothType.batman);
        bimba.SetActive(clothType == ClothType.bimba);
        topolino.SetActive(clothType == ClothType.topolino);
        palombaro.SetActive(clothType == ClothType.palombaro);
        // The templare type is drawn by the crociato object.
        crociato.SetActive(clothType == ClothType.templare);
        kilt.SetActive(clothType == ClothType.kilt);

        switch (currentClothType)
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
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
