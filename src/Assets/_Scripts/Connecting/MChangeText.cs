/*
 * Cycles a UILabel between two text entries, fading each one in and back out over its ShowTime
 * after a DelyTime wait, then swapping in the other entry's text and colour. Init must run first
 * to fetch the label and create both entries. Update stays idle until SetContent gives the current
 * entry a nonzero ShowTime.
 */
using UnityEngine;

public struct TTextContent
{
    public Color WordColor;
    public string Text;
    public float ShowTime;
    public float DelyTime;
    public TTextContent(Color iColor, string iText, float iShowTime, float iDelyTime)
    {
        WordColor = iColor;
        Text = iText;
        ShowTime = iShowTime;
        DelyTime = iDelyTime;
    }
}
public class MChangeText : MonoBehaviour
{
    public UILabel mLabel = null;
    TTextContent[] mShowAy = null;
    float mTimeCount = 0f;
    int mNowIdx = 0;
    public void Init()
    {
        mLabel = GetComponent<UILabel>();
        mLabel.alpha = 0f;
        mShowAy = new TTextContent[2];
        mShowAy[0] = new TTextContent(Color.black,string.Empty,0f,0f);
        mShowAy[1] = new TTextContent(Color.black, string.Empty, 0f, 0f);
    }
    void Update()
    {
        if (mShowAy == null)
            return;
        // A zero ShowTime means nothing is scheduled, and returning here also keeps the division
        // below from using it.
        if (mShowAy[mNowIdx].ShowTime == 0f)
            return;
        mTimeCount += Time.deltaTime;
        // v climbs from 0 to 4 across ShowTime once the delay has passed, and alpha follows v up
        // to 2, then 4 - v back down. With ShowTime 4 and DelyTime 1, at 3 seconds v is 2, and at
        // 5 seconds v is 4 and alpha is 0.
        float v = (float)(mTimeCount - mShowAy[mNowIdx].DelyTime) * 4 / mShowAy[mNowIdx].ShowTime;
        if (v > 2.0f)
        {
            mLabel.alpha = 4 - v;
        }
        else
        {
            mLabel.alpha = v;
        }
        if (mTimeCount > (mShowAy[mNowIdx].ShowTime + mShowAy[mNowIdx].DelyTime))
        {
            mNowIdx++;
            // Only two entries exist, so the index alternates between 0 and 1.
            if (mNowIdx >= mShowAy.Length)
               mNowIdx = 0;
            mTimeCount = 0f;
            mLabel.alpha = 0f;
            mLabel.gameObject.SetActive(false);
            mLabel.text = mShowAy[mNowIdx].Text;
            mLabel.color = mShowAy[mNowIdx].WordColor;
            mLabel.gameObject.SetActive(true);
        }

       
    }

    public void SetContent(TTextContent iShow1,TTextContent iShow2)
    {
        mShowAy[0] = iShow1;
        mShowAy[1] = iShow2;
        mLabel.text = iShow1.Text;
        mLabel.color = iShow1.WordColor;
    }
}
