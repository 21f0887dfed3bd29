// Stand-in for iTween, the tweening script driven by name/value hashtables.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType { none, pingPong }

    public enum EaseType { linear, easeOutExpo }

    bool scaling, ints, begun;
    float time, delay, elapsed;
    Vector3 from, to;
    string onupdate;
    LoopType loop;
    EaseType ease;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            h[((string)args[i]).ToLowerInvariant()] = args[i + 1];
        return h;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        var t = Add(target, args);
        t.ints = args["from"] is int && args["to"] is int;
        t.from = new Vector3(Convert.ToSingle(args["from"]), 0, 0);
        t.to = new Vector3(Convert.ToSingle(args["to"]), 0, 0);
        t.begun = true;
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var t = Add(target, args);
        t.scaling = true;
        t.to = (Vector3)args["scale"];
    }

    /// <summary>
    /// Only time, delay, onupdate, looptype and easetype are read, and onupdate always goes to the
    /// tweened object itself. iTween also honours other keys, such as oncomplete and
    /// onupdatetarget.
    /// </summary>
    static iTween Add(GameObject target, Hashtable args)
    {
        var t = target.AddComponent<iTween>();
        t.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
        t.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0;
        t.onupdate = args["onupdate"] as string;
        t.loop = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none;
        t.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
        return t;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        if (delay > 0)
        {
            delay -= dt;
            if (delay > 0)
                return;
            dt = -delay;
            delay = 0;
        }
        if (!begun)
        {
            begun = true;
            from = transform.localScale;
        }
        elapsed += dt;
        float p = time > 0 ? elapsed / time : 1;
        bool end = loop == LoopType.none && p >= 1;
        if (loop == LoopType.pingPong)
        {
            p %= 2;
            if (p > 1)
                p = 2 - p;
        }
        float k = end ? 1 : ease == EaseType.linear ? p : 1 - MathF.Pow(2, -10 * p);
        var v = from + (to - from) * k;
        if (scaling)
            transform.localScale = v;
        else if (onupdate != null)
            gameObject.SendMessage(onupdate, ints ? (object)(int)MathF.Round(v.x) : v.x);
        if (end)
            Destroy(this);
    }
}
