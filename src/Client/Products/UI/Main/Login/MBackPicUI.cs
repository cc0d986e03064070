/*
 * Init does nothing; Free destroys the GameObject this component sits on.
 */
using UnityEngine;

public class MBackPicUI : MonoBehaviour
{
    public void Init()
    {

    }

    public void Free()
    {
        Object.Destroy(gameObject);
    }

}
