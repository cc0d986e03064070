/*
 * Plain value types describe asset bundles and load requests: a bundle name with version, one
 * file's sizes and paths, a pending load carrying one of two callback kinds plus an arbitrary
 * extra value, a finish callback with a value, and cached bundle contents with a use count.
 * TBundleDataType is the only type with real logic: it builds an array matching the bundle's
 * objects, placing GameObject entries under a given parent and disabling them.
 */
using System.Xml.Serialization;
using UnityEngine;

public struct BundleInfoType
{
    public string Name;
    public int Ver;
    public BundleInfoType(string iBundleName, int iVer)
    {
        Name = iBundleName;
        Ver = iVer;
    }
}
public struct TAssetDataType
{
    public string FileName;
    public ulong FileSize;
    public ulong FileSize2;
    public string SecondName;
    public string DLoadPath;

    /// <summary>
    /// The bool argument is never read; it only selects this constructor so the three strings start
    /// empty instead of null and both sizes start at zero.
    /// </summary>
    public TAssetDataType(bool iBool)
    {
        FileName = string.Empty;
        SecondName = string.Empty;
        FileSize = 0;
        FileSize2 = 0;
        DLoadPath = string.Empty;
    }
}
public struct TLoadAssetType
{
    public BundleInfoType BundleInfo;
    public TLoadOneAsset OnLoadOneAsset;
    public TLoadOneAsset2 OnLoadOneAsset2;
    public object TmpValue;
    /// <summary>
    /// Each constructor sets exactly one of the two callbacks and leaves the other null, so the
    /// receiver can tell which callback kind was supplied. The overloads differ only in taking a
    /// name and version or a ready BundleInfoType, and in whether TmpValue is given.
    /// </summary>
    public TLoadAssetType(string iFileName, int iVer, TLoadOneAsset iOnLoadOneAsset)
    {
        BundleInfo = new BundleInfoType(iFileName, iVer);
        OnLoadOneAsset = iOnLoadOneAsset;
        OnLoadOneAsset2 = null;
        TmpValue = null;
    }

    public TLoadAssetType(string iFileName, int iVer, TLoadOneAsset iOnLoadOneAsset, object iTmpObject)
    {
        BundleInfo = new BundleInfoType(iFileName, iVer);
        OnLoadOneAsset = iOnLoadOneAsset;
        OnLoadOneAsset2 = null;
        TmpValue = iTmpObject;
    }
    public TLoadAssetType(string iFileName, int iVer, TLoadOneAsset2 iOnLoadOneAsset)
    {
        BundleInfo = new BundleInfoType(iFileName, iVer);
        OnLoadOneAsset = null;
        OnLoadOneAsset2 = iOnLoadOneAsset;
        TmpValue = null;
    }

    public TLoadAssetType(string iFileName, int iVer, TLoadOneAsset2 iOnLoadOneAsset, object iTmpObject)
    {
        BundleInfo = new BundleInfoType(iFileName, iVer);
        OnLoadOneAsset = null;
        OnLoadOneAsset2 = iOnLoadOneAsset;
        TmpValue = iTmpObject;
    }
    public TLoadAssetType(BundleInfoType iInfo, TLoadOneAsset iOnLoadOneAsset)
    {
        BundleInfo = iInfo;
        OnLoadOneAsset = iOnLoadOneAsset;
        OnLoadOneAsset2 = null;
        TmpValue = null;
    }

    public TLoadAssetType(BundleInfoType iInfo, TLoadOneAsset iOnLoadOneAsset, object iTmpObject)
    {
        BundleInfo = iInfo;
        OnLoadOneAsset = iOnLoadOneAsset;
        OnLoadOneAsset2 = null;
        TmpValue = iTmpObject;
    }
    public TLoadAssetType(BundleInfoType iInfo, TLoadOneAsset2 iOnLoadOneAsset)
    {
        BundleInfo = iInfo;
        OnLoadOneAsset = null;
        OnLoadOneAsset2 = iOnLoadOneAsset;
        TmpValue = null;
    }

    public TLoadAssetType(BundleInfoType iInfo, TLoadOneAsset2 iOnLoadOneAsset, object iTmpObject)
    {
        BundleInfo = iInfo;
        OnLoadOneAsset = null;
        OnLoadOneAsset2 = iOnLoadOneAsset;
        TmpValue = iTmpObject;
    }
}
public struct TLoadAssetType2
{
    public TOnObject OnFinish;
    public object TmpValue;

    public TLoadAssetType2(TOnObject iFinishEvt, object iValue)
    {
        TmpValue = iValue;
        OnFinish = iFinishEvt;
    }
}
public struct TBundleDataType
{
    public int UseCount;
    public Object[] BundleAy;

    public TBundleDataType(GameObject iBossObj, Object[] iBundleAy)
    {
        // UseCount starts at 1, so creating the entry counts as its first use.
        UseCount = 1;
        // The copy keeps the source's length and indices. A null source element throws on GetType.
        BundleAy = new Object[iBundleAy.Length];
        for (int i = 0; i < BundleAy.Length; i++)
        {
            if (iBundleAy[i].GetType() == typeof(GameObject))
            {
                // Each GameObject entry is replaced by the result of Build, given the source's
                // name, attached under iBossObj and switched off.
                BundleAy[i] = ((GameObject)iBundleAy[i]).Build();
                BundleAy[i].name = iBundleAy[i].name;
                iBossObj.AddChild((GameObject)BundleAy[i]);
                ((GameObject)BundleAy[i]).SetActive(false);
            }
            else if (iBundleAy[i].GetType() != typeof(Transform))
            {
                BundleAy[i] = iBundleAy[i];
            }
        }
    }
}
public struct TBundleDataType2
{
    public int UseCount;
    public string Name;
    public TBundleDataType2(string iName)
    {
        UseCount = 1;
        Name = iName;
    }
}
