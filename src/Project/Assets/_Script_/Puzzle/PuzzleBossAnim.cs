/*
 * Holds a SangoAvatar under the UI's BgPlane to show a boss model. SetNPCID loads and places the
 * model. PlayAnim shows the object only while one animation runs. Clear empties the avatar. Each
 * of these leaves the object inactive. Awake is virtual, so subclasses can extend the setup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PuzzleBossAnim : MonoBehaviour
{
    SangoAvatar mAvatar;

    protected virtual void Awake()
    {
        // Uses the runtime type name, so a subclass instance gets its own class name.
        gameObject.name = GetType().ToString();
        mAvatar = this.AddComponent<SangoAvatar>();
        transform.parent = Puzzle.Self.mUI.FindChild("BgPlane");
        transform.localPosition = Vector3.one;
        transform.localScale = Vector3.one;
    }

    public IEnumerator SetNPCID(TSaveItem aItem)
    {
        yield return StartCoroutine(mAvatar.SetNPCID((int)aItem.ID));
        // Places the loaded role at a fixed offset on the plane, turned 180 degrees about y and
        // scaled by 500.
        mAvatar.oRole.transform.localPosition = new Vector3(0, -450, -400);
        mAvatar.oRole.transform.localEulerAngles = new Vector3(0, -180, 0);
        mAvatar.oRole.transform.localScale = new Vector3(500, 500, 500);
        gameObject.SetActive(false);
    }


    public IEnumerator PlayAnim(eSangoAnim iAnim)
    {
        gameObject.SetActive(true);
        // Waits for the whole animation coroutine, then hides the object.
        yield return StartCoroutine(mAvatar.PlayAnim(iAnim));
        gameObject.SetActive(false);
    }

    public void Clear()
    {
        gameObject.SetActive(true);
        mAvatar.Clear();
        gameObject.SetActive(false);
    }
}
