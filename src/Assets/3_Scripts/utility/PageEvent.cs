/*
 * Broadcasts a parameterless page-stay notification to subscribers; DoPageStay with none
 * subscribed does nothing.
 */
using UnityEngine;

public delegate void PageStay();

public class PageEvent : MonoBehaviour
{
    public event PageStay OnPageStay;

    public void DoPageStay()
    {
        if (OnPageStay != null)
        {
            OnPageStay();
        }
    }
}
