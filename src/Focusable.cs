/*
 * Holds three inspector-configurable event hooks for being focused, unfocused and targeted.
 */
using UnityEngine;
using UnityEngine.Events;

public class Focusable : MonoBehaviour
{

    [SerializeField]
    public UnityEvent OnFocusedEvent;
    [SerializeField]
    public UnityEvent OnUnfocusedEvent;
    [SerializeField]
    public UnityEvent OnTargetedEvent;
}
