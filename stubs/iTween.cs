// Stand-in for the iTween plug-in: moves, rotations and scales take their final value at once;
// punches, shakes, colour and alpha fades and camera fades do nothing.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (var i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        // Only a Vector3 under "position" is read. iTween also moves by "x", "y", "z" or "path",
        // which leave the object in place here.
        if (!(args["position"] is Vector3)) return;
        if (Equals(args["islocal"], true)) target.transform.localPosition = (Vector3)args["position"];
        else target.transform.position = (Vector3)args["position"];
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        target.transform.rotation = Quaternion.Euler(rotation);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        var local = Equals(args["islocal"], true);
        var euler = args["rotation"] is Vector3 ? (Vector3)args["rotation"]
            : (local ? target.transform.localRotation : target.transform.rotation).eulerAngles;
        if (args.ContainsKey("x")) euler.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) euler.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) euler.z = Convert.ToSingle(args["z"]);
        if (local) target.transform.localRotation = Quaternion.Euler(euler);
        else target.transform.rotation = Quaternion.Euler(euler);
    }

    // amount is in whole turns.
    public static void RotateBy(GameObject target, Vector3 amount, float time)
    {
        target.transform.localRotation = target.transform.localRotation * Quaternion.Euler(amount * 360f);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        target.transform.localScale = scale;
    }

    public static void PunchRotation(GameObject target, Vector3 amount, float time)
    {
    }

    public static void PunchScale(GameObject target, Hashtable args)
    {
    }

    public static void ShakePosition(GameObject target, Hashtable args)
    {
    }

    public static void ColorTo(GameObject target, Hashtable args)
    {
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
    }

    public static void Stop(GameObject target)
    {
    }

    public static void CameraFadeAdd()
    {
    }

    public static void CameraFadeFrom(float amount, float time)
    {
    }

    public static void CameraFadeTo(float amount, float time)
    {
    }
}
