/*
 * Declares the cloth types, the per-garment job record and static state shared across scene
 * objects: the cloth lists, the balance saldo, and references to QueueArella and SummaryFinal.
 */
using System.Collections.Generic;
using UnityEngine;

public enum ClothType { batman, bimba, kilt, palombaro, templare, topolino }

public class CustomerCloth
{
    public ClothType clothType;
    public bool needSew,needWash,needIron;
    public float totalTime;
    public ShopLocation shopLocation;
    public AppesoEle appesoEle;
    public float value;

    public bool canCheckout() {
        return !needSew && !needWash && !needIron;
    }

    public void SetValue() {
        // Each pending need adds 30, so a cloth needing wash and iron is worth 60.
        value = 0;
        value += needSew ? 30 : 0;
        value += needWash ? 30 : 0;
        value += needIron ? 30 : 0;
    }
}

public class Registry
{
    public static List<CustomerCloth> customerCloth = new List<CustomerCloth>();
    public static List<CustomerCloth> clothQueue = new List<CustomerCloth>();
    public static QueueArella queueArella;
    public static float saldo = 0;
    public static SummaryFinal summaryFinal;

}
