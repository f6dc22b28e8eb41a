// A small working replacement of the iTween plug-in, which no registry serves: MoveTo, RotateTo and
// ScaleFrom with the arguments and ease types that src/ uses, as a component on the target.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInSine, easeOutSine, easeInOutSine, easeOutBounce }

    string kind;
    Hashtable args;
    float calledAt, beganAt = -1;
    Vector3 from, to;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    /// <summary>
    /// Moves the local position to "position".
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args) => Add(target, "move", args);

    /// <summary>
    /// Turns the z angle the shorter way to "z".
    /// </summary>
    public static void RotateTo(GameObject target, Hashtable args) => Add(target, "rotate", args);

    /// <summary>
    /// Grows from "scale" back to the object's own scale.
    /// </summary>
    public static void ScaleFrom(GameObject target, Hashtable args) => Add(target, "scale", args);

    static void Add(GameObject target, string kind, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.calledAt = Time.time;
    }

    float Number(string key) => args[key] == null ? 0 : Convert.ToSingle(args[key]);

    Vector3 Value
    {
        get => kind == "move" ? transform.localPosition : kind == "scale" ? transform.localScale : transform.eulerAngles;
        set
        {
            if (kind == "move") transform.localPosition = value;
            else if (kind == "scale") transform.localScale = value;
            else transform.eulerAngles = value;
        }
    }

    /// <summary>
    /// Begins after "delay", taking the value the object has then and ending older tweens of the
    /// same kind on it; runs for "time" along "easetype", then removes itself.
    /// </summary>
    void Update()
    {
        if (beganAt < 0)
        {
            if (Time.time < calledAt + Number("delay"))
            {
                return;
            }
            beganAt = Time.time;
            foreach (var older in gameObject.components.OfType<iTween>().TakeWhile(tween => tween != this).Where(tween => tween.kind == kind))
            {
                Destroy(older);
            }
            from = Value;
            to = kind == "move" ? (Vector3)args["position"] : kind == "scale" ? from
                : new Vector3(from.x, from.y, from.z + Mathf.Wrap(Number("z") - from.z + 180) - 180);
            if (kind == "scale")
            {
                from = (Vector3)args["scale"];
            }
        }
        float t = Mathf.Min((Time.time - beganAt) / Number("time"), 1);
        Value = t >= 1 ? to : from + (to - from) * Ease((EaseType)args["easetype"], t);
        if (t >= 1)
        {
            Destroy(this);
        }
    }

    static float Ease(EaseType easeType, float t)
    {
        switch (easeType)
        {
            case EaseType.easeInSine:
                return 1 - MathF.Cos(t * MathF.PI / 2);
            case EaseType.easeOutSine:
                return MathF.Sin(t * MathF.PI / 2);
            case EaseType.easeInOutSine:
                return (1 - MathF.Cos(t * MathF.PI)) / 2;
            default:
                if (t < 1 / 2.75f) return 7.5625f * t * t;
                if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
                if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
                return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
        }
    }
}
