/*
 * Builds a row of ten star objects by cloning one "Star" child, then on Show reveals the "Word"
 * name label and lights a stored number of stars one at a time through a coroutine. Init must run
 * first, because SetName, Show and UnShow all use the star array and the label it fills.
 * SetStarCount only stores a value, and the next Show uses it.
 */
using UnityEngine;
using System.Collections;

public class MKachaOpenUI : MBaseUI
{
    private GameObject[] mStarAy;
    private UILabel mName;
    private int mStarCount = 0;

    public void Init()
    {
        mStarAy = new GameObject[10];
        // The "Star" child at index 0 is the template, and the loop below adds nine clones of it
        // under this transform.
        mStarAy[0] = this.FindChild("Star").gameObject;

        for (int i = 1; i < 10; i++)
        {
            mStarAy[i] = GBuild.BuildGameObject(mStarAy[0]);
            mStarAy[i].transform.parent = this.transform;
            mStarAy[i].LocalScale(Vector3.one);
        }

        for (int i = 0; i < 10; i++)
        {
            // x is -170 + i * 34, so star 0 sits at -170 and star 9 at 136; every star starts
            // hidden.
            mStarAy[i].LocalPostion(new Vector3(-170 + i * 34, 30.72f, -50));
            mStarAy[i].SetActive(false);
        }

        mName = this.GetComponent<UILabel>("Word");
    }
    public void Free()
    {
        Object.Destroy(this.gameObject);
    }
    public void SetStarCount(int iCount)
    {
        // The count is clamped to 0..10 because OnShow uses it as an index bound on the ten stars,
        // so 12 becomes 10 and -3 becomes 0.
        if (iCount < 0) iCount = 0;
        if (iCount > 10) iCount = 10;
        mStarCount = iCount;
    }
    public void SetName(string iName)
    {
        mName.text = iName;
    }
    public override void Show()
    {
        gameObject.SetActive(true);
        MGameSys.DoStartCoroutine(OnShow());
    }
    public override void UnShow()
    {
        for (int i = 0; i < 10; i++)
        {
            mStarAy[i].SetActive(false);
        }
        mName.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    private IEnumerator OnShow()
    {
        mName.gameObject.SetActive(true);
        // The stars appear after the name, with a 0.5 s delay and then 0.05 s between stars; with
        // a count of 3 they light at about 0.5 s, 0.55 s and 0.6 s.
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < mStarCount; i++)
        {
            mStarAy[i].SetActive(true);
            yield return new WaitForSeconds(0.05f);
        }
        // Stars at and past the count are turned off explicitly.
        for (int i = mStarCount; i < 10; i++)
        {
            mStarAy[i].SetActive(false);
        }
    }
}
