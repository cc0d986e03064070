using UnityEngine;

public class TNpcTouch : MonoBehaviour
{
	private const int cMinSecond = 7;
	private const int cMaxSecond = 14;
	private RaycastHit mHit;
	private TCutsceneType mCutsceneType;
	private byte mNpcIndex;
	private eSangoAnim mSangoAnim;
	private float mDelayTime;
	private bool bPlayAni;
	public bool bSelect = false;

	//Touch the Npc in Scene
	void Awake()
	{
		if (gameObject.name == "Npc1")
		{
			if (QualitySettings.GetQualityLevel() == 1)
				mCutsceneType = TCutsceneType.CY_SUNQUAN;
			else
				mCutsceneType = TCutsceneType.CY_LOW_CY_SUNQUAN;
			mNpcIndex = 1;
		}
		else if (gameObject.name == "Npc5")
		{
			mCutsceneType = TCutsceneType.CY_CAOCAO;
			mNpcIndex = 2;
		}
		else if (gameObject.name == "Npc9")
		{
			mCutsceneType = TCutsceneType.CY_LIUBEI;
			mNpcIndex = 0;
		}

		InitPlayAni();
	}

	void Update()
	{
		if (!TCreatPlayerManager.Self.mSortInfoUI.bCreatePlayerSuccess)
		{
			if (!bPlayAni)
			{
				bPlayAni = true;
				PlayNpcAni();
			}
			else
			{
				mDelayTime -= Time.deltaTime;
				if (mDelayTime <= 0)
				{
					bPlayAni = false;
				}
			}
		}

		if (!TCreatPlayerManager.Self.mSelectBtnUI.bCreatePlayer || TCutsceneMgr.Self.mCutsceneUI.GetActive() || TCutsceneMgr.Self.mCutsceneUI.GetStop() || TCreatPlayerManager.Self.mSortInfoUI.bCreatePlayerSuccess)
			return;
#if UNITY_EDITOR
		if (Input.GetMouseButtonDown(0))
		{
			Npctouch();
		}
#else
		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				Npctouch();
			}
		}
#endif
	}

	public void Npctouch()
	{
		//Player select
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out mHit, 10000))
		{
			if (mHit.collider.gameObject.name == gameObject.name)
			{
				//start cutscene
				TCreatPlayerManager.Self.mSelectBtnUI.SelectToNpc();
				bSelect = true;
				PlayNpcAni(eSangoAnim.Wave);
				InitPlayAni();

				TCutsceneMgr.Self.StartCutscene(mCutsceneType);
			}
		}
	}

	//Play Character Animation
	private void PlayNpcAni()
	{
		mDelayTime = Random.Range(cMinSecond, cMaxSecond);
		int i = Random.Range(0, 4);
		if (i == 0)
			mSangoAnim = eSangoAnim.Kiss;
		else if (i == 1)
			mSangoAnim = eSangoAnim.Shy;
		else if (i == 2)
			mSangoAnim = eSangoAnim.Salute;
		else if (i == 3)
			mSangoAnim = eSangoAnim.Smile;

		StartCoroutine(gameObject.GetComponent<SangoAvatar>().PlayAnim(mSangoAnim));
	}
	//Play Character defind Animation
	public void PlayNpcAni(eSangoAnim aSangoAnim)
	{
		mSangoAnim = aSangoAnim;

		StartCoroutine(gameObject.GetComponent<SangoAvatar>().PlayAnim(mSangoAnim));
	}

	public void InitPlayAni()
	{
		mDelayTime = Random.Range(cMinSecond, cMaxSecond);
		bPlayAni = true;
	}

	public byte GetNpcIndex()
	{
		return mNpcIndex;
	}
}
