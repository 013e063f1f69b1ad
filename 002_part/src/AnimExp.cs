/*
 * Declares a Unity component with no fields, and its constructor, Start and Update have empty
 * bodies.
 */
using UnityEngine;

public class AnimExp : MonoBehaviour
{
    public AnimExp()
    {
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
