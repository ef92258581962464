/*
 * Holds an interface-typed field and array, which SerializedMonoBehaviour lets Odin serialize.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class TestSerializeMono : SerializedMonoBehaviour
{
    public IUserInterface UserInterface;
    public IUserInterface[] Interfaces;
}
