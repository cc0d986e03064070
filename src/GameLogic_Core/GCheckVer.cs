/*
 * Keeps a saved version string in UpdataTypeVer.xml and, in Init, compares it with CSystem.Ver. On
 * a mismatch it deletes and recreates the GAssetDLoad.sSavePath folder under the temporary cache
 * path, then saves the current version.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using Color = UnityEngine.Color;
using Object   = UnityEngine.Object;

// 檢測版本與目前是否是最新版本
public struct TVerData
{
	public string Ver;
	public TVerData( string iVer )
	{
		Ver = iVer;
	}
}
public static class GCheckVer
{
	private const string cVerDataName = "UpdataTypeVer.xml";

	public static void Init()
	{
		TVerData aVerData = XmlSaveLoad< TVerData >.LoadXml( cVerDataName );
		// With no stored version, seeding it with CSystem.Ver lets a first run keep the cache
		// instead of wiping it.
		if( aVerData.Ver == null )
		{
			Debug.Log( "creat VerData" );
			aVerData = new TVerData( CSystem.Ver );
			aVerData.Ver = CSystem.Ver;
		}

		if( aVerData.Ver != CSystem.Ver )
		{
			Debug.Log( "Delete UpData" );
			string aPath = Application.temporaryCachePath + "/" + GAssetDLoad.sSavePath + "/";
			if( Directory.Exists( aPath ) ) Directory.Delete( aPath, true ); //刪除緩存資料夾
			Directory.CreateDirectory( aPath );
			aVerData.Ver = CSystem.Ver;
		}

		XmlSaveLoad< TVerData >.SaveXML( cVerDataName, aVerData );
	}
}
