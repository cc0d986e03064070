/*
 * Relays animation events and action-end notifications to optional delegates that other code
 * assigns. When a delegate is null the call does nothing, and OnAnimEvent passes its step number
 * through unchanged.
 */
using UnityEngine;

public class Role : MonoBehaviour
{
    public delegate void deAnimProcess(int iStep);
    public delegate void deActionEndProcess();

    public deAnimProcess OnAnimEventProcess = null;
    public deActionEndProcess OnActionEndProcess = null;

    public void OnAnimEvent(int iStep)
    {
        if (OnAnimEventProcess != null)
        {
            OnAnimEventProcess(iStep);
        }
    }

    public void OnActionEnded()
    {
        if (OnActionEndProcess != null)
        {
            OnActionEndProcess();
        }
    }

}
