/*
 * Shows a combo count whenever enabled. OnEnable reactivates mShowObj and restarts senLogic, which
 * adds the rounded mShowNum of every entry in mGameLogic.mFieldBeforeHitNum into mDestCnt. It then
 * waits while the puzzle field is stopped. For a positive total it plays the character's pop
 * action, the combo animation and sound, shows the count, then zeroes it and hides mShowObj.
 * Update copies mDestCnt into mCritTimesShow while the first shown object is active.
 */
using UnityEngine;
using System.Collections;

public class PuzzleProgress : MonoBehaviour {	
	
	public int mSyncTime = 25;
	public UILabel mCritTimesShow;
	int mDestCnt;
	public GameObject[] mShowObj;
	GameLogic mGameLogic;
	void Awake()
	{
		mGameLogic = GameObject.Find("_GameLogic").GetComponent<GameLogic>();
	}
	void OnEnable()
	{
		for (int i = 0; i < mShowObj.Length; i++)
			mShowObj[i].SetActive(true);
		StopAllCoroutines();
		StartCoroutine(senLogic());
	}
	IEnumerator senLogic()
	{        
		mCritTimesShow.transform.parent.localScale = Vector3.zero;
		BaseBattleField aField = mGameLogic.getBattleField();
		BattlePlayer aPlayer = aField.myPlayer;

        // Adds onto the current mDestCnt, which is zeroed only at the end of the positive branch.
        foreach (var a in mGameLogic.mFieldBeforeHitNum)
        {
            mDestCnt += Mathf.RoundToInt(a.Value.mShowNum);
        }

		while (mGameLogic.mPuzzleField.mIsStop) yield return false;
        if (mDestCnt > 0)
        {
            aPlayer.aCharacter.SetAction(CharacterStateEnum.MagicPuzzlePop);
            yield return new WaitForSeconds(0.3f);
            //连击展现
            mCritTimesShow.transform.parent.localScale = Vector3.one;
            SpriteText aText = mCritTimesShow.transform.parent.GetChild(3).GetComponent<SpriteText>();
            aText.Text = "";
            Animation aAni = mCritTimesShow.transform.parent.GetComponent<Animation>();
            aAni.Stop();
            // Totals of 20 or more pick the second animation, the same threshold playComboSound
            // uses.
            aAni.Play(mDestCnt >= 20 ? "Combo_change2" : "Combo_change1");
			StartCoroutine(playComboSound());
            yield return new WaitForSeconds(0.5f);
            aText.Text = mDestCnt.ToString();
            yield return new WaitForSeconds(1);
            mCritTimesShow.transform.parent.localScale = Vector3.zero;
            mDestCnt = 0;
            mCritTimesShow.text = mDestCnt.ToString();
            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < mShowObj.Length; i++)
                mShowObj[i].SetActive(false);
            yield return new WaitForSeconds(0.35f);
        }
    }
	public IEnumerator playComboSound()
	{
		yield return new WaitForSeconds(0.5f);
		// Reads mDestCnt 0.5 s in, a second before senLogic zeroes it.
		if (mDestCnt >= 20)
			MudraSoundManager.PlaySound(MudraSoundClips.CombatCrit2);
		else
			MudraSoundManager.PlaySound(MudraSoundClips.CombatCrit1);
	}
	
	void Update () {
        if (mShowObj[0].activeSelf)
        {
            mCritTimesShow.text = Mathf.RoundToInt(mDestCnt).ToString();
        }
	}
}
