/*
 * Base component for dialogs that animate in and out. It offers show-end and hide-end callbacks;
 * by default it reports visible and active, and Reset does nothing.
 */
using UnityEngine;

public class DialogInOut : MonoBehaviour
{
    public delegate void delegateInOutEnd();

    public delegateInOutEnd _EvShowingEnd;
    public delegateInOutEnd _EvHidingEnd;

    public virtual bool Visible
    {
        get
        {
            return true;
        }
        set
        {
        }
    }

    public virtual bool IsActive
    {
        get
        {
            return true;
        }
    }

    public virtual void Reset()
    {
    }
}
