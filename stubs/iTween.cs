// Stand-in for the iTween tweening library: a small working replacement, not iTween. Each call adds
// a tween component to the target that changes it linearly over "time" seconds after "delay" and
// ends at the target value ("looptype" pingPong or loop keeps it going); a punch shakes and ends
// where it began. A new tween of the same kind replaces a running one on that object.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutBack }
    public enum NamedValueColor { _Color, _EmissionColor }

    string method;
    Hashtable args;
    float time = 1, delay, elapsed;
    bool begun, local, pingPong, loop;
    Vector3 from, to, punch;
    Color colorFrom, colorTo;
    string colorName;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { Launch(target, "MoveTo", Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "MoveTo", args); }
    public static void MoveBy(GameObject target, Vector3 amount, float time) { Launch(target, "MoveBy", Hash("amount", amount, "time", time)); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, "MoveBy", args); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, "RotateBy", args); }
    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, "ColorTo", args); }
    public static void PunchPosition(GameObject target, Vector3 amount, float time) { Launch(target, "PunchPosition", Hash("amount", amount, "time", time)); }
    public static void PunchScale(GameObject target, Vector3 amount, float time) { Launch(target, "PunchScale", Hash("amount", amount, "time", time)); }
    public static void PunchRotation(GameObject target, Vector3 amount, float time) { Launch(target, "PunchRotation", Hash("amount", amount, "time", time)); }

    /// <summary>
    /// An easetype argument is kept in args but never read, so every tween here runs linearly,
    /// while iTween eases, by default with easeOutExpo. Callback arguments such as oncomplete are
    /// never called here either, unlike in iTween.
    /// </summary>
    static void Launch(GameObject target, string method, Hashtable args)
    {
        foreach (var c in target.components.ToArray())
            if (c is iTween && ((iTween)c).method == method) Destroy(c);
        var clean = new Hashtable();
        foreach (DictionaryEntry e in args) clean[e.Key.ToString().ToLowerInvariant()] = e.Value;
        var tween = target.AddComponent<iTween>();
        tween.method = method;
        tween.args = clean;
        if (clean.ContainsKey("time")) tween.time = System.Convert.ToSingle(clean["time"]);
        if (clean.ContainsKey("delay")) tween.delay = System.Convert.ToSingle(clean["delay"]);
        tween.local = true.Equals(clean["islocal"]);
        string loopType = clean.ContainsKey("looptype") ? clean["looptype"].ToString().ToLowerInvariant() : "none";
        tween.pingPong = loopType == "pingpong";
        tween.loop = loopType == "loop";
    }

    void Begin()
    {
        if (method == "ColorTo")
        {
            colorName = args.ContainsKey("namedcolorvalue") ? args["namedcolorvalue"].ToString() : "_Color";
            var r = GetComponent<Renderer>();
            colorFrom = r == null ? Color.black : r.material.GetColor(colorName);
            colorTo = (Color)args["color"];
            return;
        }
        if (method.StartsWith("Rotate") || method == "PunchRotation") from = transform.localRotation.eulerAngles;
        else if (method == "PunchScale") from = transform.localScale;
        else from = local ? transform.localPosition : transform.position;
        Vector3 v = args.ContainsKey("position") ? (Vector3)args["position"]
            : args.ContainsKey("amount") ? (Vector3)args["amount"]
            : method == "MoveTo" ? from : Vector3.zero;
        if (args.ContainsKey("x")) v.x = System.Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) v.y = System.Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) v.z = System.Convert.ToSingle(args["z"]);
        if (method == "MoveTo") to = v;
        else if (method == "MoveBy") to = from + v;
        else if (method == "RotateBy") to = from + v * 360;
        else
        {
            to = from;
            punch = v;
        }
    }

    void Apply(float p)
    {
        if (method == "ColorTo")
        {
            var r = GetComponent<Renderer>();
            if (r != null) r.material.SetColor(colorName, Color.Lerp(colorFrom, colorTo, p));
            return;
        }
        Vector3 now = Vector3.Lerp(from, to, p) + punch * (Mathf.Sin(p * Mathf.PI * 4) * (1 - p));
        if (method == "RotateBy" || method == "PunchRotation") transform.localRotation = Quaternion.Euler(now);
        else if (method == "PunchScale") transform.localScale = now;
        else if (local) transform.localPosition = now;
        else transform.position = now;
    }

    void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            if (delay > 0) return;
        }
        if (!begun)
        {
            Begin();
            begun = true;
        }
        elapsed += Time.deltaTime;
        float p = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
        Apply(p);
        if (p < 1) return;
        if (pingPong)
        {
            Vector3 swap = from;
            from = to;
            to = swap;
            elapsed = 0;
        }
        else if (loop) elapsed = 0;
        else Destroy(this);
    }
}
