/*
 * Keeps one shared TMovie that loads movie records from the Movie bundle and builds the player
 * object. Init creates Self and waits on the bundle load. Its callback, FinishMovie, indexes the
 * XML records by WarID, frees the bundle and spawns a hidden MoviePlane. Free destroys that object
 * and clears Self so Init can run again.
 */
using UnityEngine;
using System.Collections;

public class TMovie{
	public static TMovie Self;
	
	public TSortMgr<TMovieData> mMovieData;
	public MMoviePlayer			mPlayer;
	
	private TMovie(){
		mMovieData = new TSortMgr<TMovieData>();	
	}
	
	public static IEnumerator Init(){
		// A second Init while Self exists returns at once and does not reload.
		if(Self != null)
			yield break;
		Self = new TMovie();
		yield return MGameSys.Self.StartCoroutine(
				GAssetDLoad.LoadAsset(CBundle.Movie,Self.FinishMovie));
	}
	
	public static IEnumerator Free()
	{
		
		if(Self.mPlayer.gameObject!=null)
		{
			Object.Destroy(Self.mPlayer.gameObject);
		}
		yield return true;
		Self = null;
	}
	
	private IEnumerator FinishMovie(Object[] iBundle){
		yield return true;
		TMovieData[] aDataAy=Extension.XmlToData<TMovieData[]>(iBundle, "SangoGemMovie", new System.Type[0]);
		GAssetDLoad.FreeBundle(CBundle.Movie);
		
		mMovieData= new TSortMgr<TMovieData>();
		foreach(TMovieData aD in aDataAy){
			// Add returning -1 means the WarID is already present, and the duplicate is only
			// logged.
			if(mMovieData.Add(aD.WarID,aD)==-1)
				Debug.Log("TMovieData ID "+aD.WarID+" repeat");
		}
        mPlayer = GBuild.BuildPrefab<MMoviePlayer>("Movie/MoviePlane", "MoviePlane");
        mPlayer.transform.localPosition = new Vector3(0.0f, 0.53f, -0.5f);
        mPlayer.transform.localRotation = Quaternion.Euler(new Vector3(90, 180, 0));
        mPlayer.transform.localScale = new Vector3(-1.4f, 1,0.940625f);
        mPlayer.gameObject.SetActive(false);

    }
		
	
};
