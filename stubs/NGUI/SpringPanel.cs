// Stand-in for the NGUI library: SpringPanel, which springs a scroll view's object to a local
// position over game time.
using System;
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    Vector3 target;
    float strength;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        Vector3 p = transform.localPosition;
        p = p + (target - p) * (1f - (float)Math.Exp(-strength * Time.deltaTime));
        if ((target - p).sqrMagnitude < 1e-4f)
        {
            p = target;
            enabled = false;
        }
        transform.localPosition = p;
    }
}
