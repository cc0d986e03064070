/*
 * Downloads zipped asset files listed by an update server, unpacks them into a cache folder, and
 * later loads and reference-counts asset bundles from that cache or from packaged locations.
 * StartUpdate reads the persisted settings, then LoadFirstUpdateList finishes any files left from
 * an interrupted run, and UploadVer queries the server with the stored version numbers; the
 * reply's file list is merged, saved and downloaded through DownLoadSurplusItem, repeating until
 * the server returns no entries. Connection failures raise sOnDownloadErrorEvent and poll until
 * the host clears mIsConnectError, then retry. LoadAsset reuses a cached bundle or searches a
 * fixed sequence of paths, and FreeBundle queues zero-count bundles for the FreeBundle() coroutine
 * to destroy.
 */
using UnityEngine;
using System.Collections;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using System.IO;

public static class GAssetDLoad
{
    /// <summary>
    /// Host for every StartCoroutine call in this class; it must be assigned before StartUpdate,
    /// GetSeverList or LoadAsset run, or the first nested coroutine throws.
    /// </summary>
    public static MonoBehaviour sMono;
    /// <summary>
    /// Pending download list, rewritten after each file so an interrupted update resumes with only
    /// the files still missing.
    /// </summary>
    private const string cUpdateFileName = "UpdateAssetList.xml";
    /// <summary>
    /// Last version numbers received from the server, sent back as spv, fpv and gpv in the next
    /// query.
    /// </summary>
    private const string cUpdateVerName = "UpdateVer.xml";
    /// <summary>
    /// Holds SizeKind, the package kind sent to the server as the pkg parameter.
    /// </summary>
    private const string cUpdateSetName = "UpdateSet.xml";
    private const string cDownLoadUpdateName = "DonwLoadAssetList.txt";

    private const int cCheckSize = 900;
    private const int cWarningSize = 40 * 1000 * 1000;
    /// <summary>
    /// Base address for the version and file list query; UploadVer appends the query string to it.
    /// </summary>
    public static string sDownLoadPath = "http://203.0.113.70/AssetDownLoad/";
    /// <summary>
    /// Base address for the server list; GetSeverList appends "?os=android".
    /// </summary>
    public static string sSeverListPath = "http://203.0.113.70/AssetDownLoad/";
    /// <summary>
    /// Subfolder of Application.temporaryCachePath where downloads are written and where the first
    /// four bundle lookups read.
    /// </summary>
    public static string sSavePath = "GamerBundle";
    /// <summary>
    /// Suffix table indexed by (int)eCountry in InPutStrLoadBundle, so it needs an entry for every
    /// eCountry value in use.
    /// </summary>
    public static string[] sCountryFileAy;
    public static ECountry eCountry;
    public static EAssetBaseType eAssetBaseType;
    /// <summary>
    /// Name prefix tried first in each lookup pair; sBaseFileName2 is the second prefix tried.
    /// </summary>
    private static string sBaseFileName = "Pad_";
    private static string sBaseFileName2 = "Other_";
    /// <summary>
    /// Write-only: Pad selects the "Pad_" prefix and any other value selects "Phone_"; it does not
    /// change the eAssetBaseType field.
    /// </summary>
    public static EAssetBaseType AssetBaseType
    {
        set
        {
            if (value == EAssetBaseType.Pad) {
                sBaseFileName = "Pad_";
            } else {
                sBaseFileName = "Phone_";
            }
        }
    }
    public static TOnString sOnLostFile;
    public static TOnString sOnLoadOneStart;
    /// <summary>
    /// Receives the kind (1 while downloading, 2 while loading), the item count and sMaxSize
    /// converted to KB.
    /// </summary>
    public static TOnByteFloat2 sOnStartLoad;
    /// <summary>
    /// Receives the size of one finished item in KB; the LoadNext methods report 0.
    /// </summary>
    public static TOnFloat sOnLoadOneOK;
    /// <summary>
    /// Raised on a connectivity failure; the host must set mIsConnectError to false so the waiting
    /// coroutine continues and retries.
    /// </summary>
    public static TOnEvent sOnDownloadErrorEvent = null;
    public static TOnEvent sOnSeverErrorEvent = null;
    /// <summary>
    /// Awaited as a coroutine when SizeKind is empty; sSetData is saved right after it, so it
    /// should fill SizeKind in sSetData.
    /// </summary>
    public static TOnCEvent sOnCheckKindSize = null;


    /// <summary>
    /// Callback coroutine that receives the objects loaded from one bundle.
    /// </summary>
    public delegate IEnumerator TOnAssetBundle(Object[] iBundleAy);
    /// <summary>
    /// Filled by TextAssetToSeverList; nothing in this class clears it, so repeated successful
    /// calls append more entries.
    /// </summary>
    public static List<TSeverInfoData> sSeverList = new List<TSeverInfoData>();
    /// <summary>
    /// Bundle name to its loaded objects and use count; this is the cache consulted by LoadAsset,
    /// GetBundle and the FreeBundle methods.
    /// </summary>
    private static Dictionary<string, TBundleDataType> sBundleAy = new Dictionary<string, TBundleDataType>();
    /// <summary>
    /// Names whose use count reached zero, waiting for the FreeBundle() coroutine; a name can
    /// appear more than once.
    /// </summary>
    private static string[] sWaitBundleFreeNameAy = new string[0];

    /// <summary>
    /// Separate name and count tally kept by CheckSaveBundleName for ShowDebugBundleData; freeing
    /// decisions use sBundleAy instead.
    /// </summary>
    private static TBundleDataType2[] sBundleAy2 = new TBundleDataType2[0];

    /// <summary>
    /// Passed to every TBundleDataType created by AddBundle; created when the class is first
    /// touched, so that first use must be on Unity's main thread.
    /// </summary>
    public static GameObject sSourceBossObj = new GameObject("SourceBoss");
    /// <summary>
    /// Request currently in flight; Progress reads it and Updata may dispose it.
    /// </summary>
    private static WWW mNowUseWWW;
    /// <summary>
    /// Result slot of LoadBundleCheck: the successful request or null. LoadAsset consumes and
    /// clears it, so two bundle searches running at once would overwrite each other's result.
    /// </summary>
    private static WWW mLoadOKWWW;

    /// <summary>
    /// Set by DownLoadUpdateAsset and read by DownLoadSurplusItem to decide whether the entry
    /// leaves the pending list.
    /// </summary>
    public static bool mIsUpdateSucess = true; //一次下载是否成功
    /// <summary>
    /// Set true on a failure; the waiting loops poll it each frame until the host sets it false.
    /// </summary>
    public static bool mIsConnectError = true;//连线后台有异常
    public static TUpdataVer mVerData;
    public static List<TAssetDataType> sDataList;
    public static TUpdataSet sSetData;
    /// <summary>
    /// Total compressed size (FileSize2) of the current batch in bytes, reported to sOnStartLoad in
    /// KB.
    /// </summary>
    public static ulong sMaxSize;
    private static float sTimer;
    private static bool sTimeOutFlag = false;
    /// <summary>
    /// Number of entries accepted from the last server reply; zero ends the UploadVer loop.
    /// </summary>
    private static int sDataCount = 0;
	static GAssetDLoad()
    {
        sSourceBossObj.transform.position = Vector3.zero;
    }
    /// <summary>
    /// Meant to be called every frame; time accumulates only while sTimeOutFlag is set, and once
    /// more than 10 seconds pass the flag and timer reset and the in-flight request is disposed.
    /// </summary>
    public static void Updata()
    {
        if (!sTimeOutFlag) return;
        sTimer += Time.deltaTime;
        if (sTimer > 10) {
            sTimer = 0;
            sTimeOutFlag = false;
            if (mNowUseWWW != null) mNowUseWWW.Dispose();
        }
    }
    /// <summary>
    /// Overwrites all three persisted files with default objects, discarding the resume list, the
    /// version numbers and the package kind.
    /// </summary>
    private static void ClearData()
    {
        sSetData = new TUpdataSet();
        XmlSaveLoad<TUpdataSet>.SaveXML(cUpdateSetName, sSetData);

        sDataList = new List<TAssetDataType>();
        XmlSaveLoad<TAssetDataType[]>.SaveXML(cUpdateFileName, sDataList.ToArray());

        mVerData = new TUpdataVer();
        XmlSaveLoad<TUpdataVer>.SaveXML(cUpdateVerName, mVerData);
    }
	/// <summary>
	/// iOnError receives a code and message: 2 for a request error and 3 for a size mismatch, from
	/// UploadVer and CheckUpdateWWW.
	/// </summary>
	public static IEnumerator StartUpdate(TOnIntString iOnError)
    {
        //加载配置文件
        sSetData = XmlSaveLoad<TUpdataSet>.LoadXml(cUpdateSetName);
        // An empty SizeKind means no package kind has been chosen yet, so the callback decides one
        // and the result is stored before any query.
        if (string.IsNullOrEmpty(sSetData.SizeKind))
        {
            //自我判断更新大小方式
            if (sOnCheckKindSize != null) yield return sMono.StartCoroutine(sOnCheckKindSize());
            XmlSaveLoad<TUpdataSet>.SaveXML(cUpdateSetName, sSetData);
        }
        //开始更新
        yield return sMono.StartCoroutine(LoadFirstUpdateList(iOnError));
    }
    /// <summary>
    /// Toggles the package kind between "s" and "f"; an empty value is first stored as "s" and then
    /// flipped, giving "f". Any other value is saved unchanged.
    /// </summary>
    public static void ChangeSizeKind()
    {
        sSetData = XmlSaveLoad<TUpdataSet>.LoadXml(cUpdateSetName);
        if (string.IsNullOrEmpty(sSetData.SizeKind))
        {
            sSetData.SizeKind = "s";
            XmlSaveLoad<TUpdataSet>.SaveXML(cUpdateSetName, sSetData);
        }
        if (sSetData.SizeKind == "s")
        {
            sSetData.SizeKind = "f";
        }
        else if (sSetData.SizeKind == "f")
        {
            sSetData.SizeKind = "s";
        }
        XmlSaveLoad<TUpdataSet>.SaveXML(cUpdateSetName, sSetData);
    }
    //先载入前上次连线中断的资料
    private static IEnumerator LoadFirstUpdateList(TOnIntString iOnError)
    {
        // Defers the work by one frame before touching the persisted list.
        yield return true;
        mIsUpdateSucess = true;
        TAssetDataType[] aDataAy = XmlSaveLoad<TAssetDataType[]>.LoadXml(cUpdateFileName);
        List<TAssetDataType> aDataList = new List<TAssetDataType>();
        // A missing or unreadable list is treated as empty, so the loop below copies nothing.
        if (aDataAy == null) aDataAy = new TAssetDataType[0];
        for (int i = 0; i < aDataAy.Length; i++)
        {
            aDataList.Add(aDataAy[i]);
        }
        //先解决掉连线前更新到一半的资料
        if (aDataList.Count != 0)
        {
            // Leftover entries are downloaded first; successful ones are removed from aDataList,
            // and the remaining failures are passed on to be merged with the server reply.
            yield return sMono.StartCoroutine(DownLoadSurplusItem(aDataList, iOnError));
        }
        yield return sMono.StartCoroutine(UploadVer(aDataList, iOnError));
    }
    //将连线中版本有更动的做第二次资料修正
    private static IEnumerator LoadUpdateList(List<TAssetDataType> iData, TOnIntString iOnError)
    {
        yield return true;
        if (iData.Count != 0)
        {
            yield return sMono.StartCoroutine(DownLoadSurplusItem(iData, iOnError));
        }
        yield return sMono.StartCoroutine(UploadVer(iData, iOnError));
    }

    //下载版本资
    private static IEnumerator UploadVer(List<TAssetDataType> iData, TOnIntString iOnError)
    {
        mVerData = XmlSaveLoad<TUpdataVer>.LoadXml(cUpdateVerName);
        // With SizeKind "s" and versions 3, 10 and 0 this appends
        // "?pkg=s&os=android&spv=3&fpv=10&gpv=0&gpu=0"; os and gpu are fixed.
        string aUrl = sDownLoadPath + "?pkg=" + sSetData.SizeKind + "&os=android&" + "spv=" + mVerData.SmallVer + "&fpv=" + mVerData.FullVer + "&gpv=" + mVerData.GpuVer + "&gpu=0";
        Debug.Log(aUrl);
        WWW aWWW = new WWW(aUrl);
        yield return aWWW;
        if (aWWW.error != null && aWWW.error != string.Empty)
        {
            Debug.Log(aWWW.url);
            string aError = aWWW.error;
            Debug.Log(aError);
            // The error text is copied above, so the request can be disposed first; any exception
            // from Dispose is ignored.
            try { aWWW.Dispose(); }
            catch { }

            // These messages are treated as a lost connection: the coroutine waits for the host
            // and repeats the same query. Any other error goes to iOnError with code 2 and the
            // update stops.
            if (aError.Contains("No route to host")
                || aError.Contains("couldn't connect to host")
                || aError.Contains("Could not connect to the server")
                || aError.Contains("The Internet connection appears to be offline")
                || aError.Contains("The request timed out"))
            {
                mIsConnectError = true;
                if (sOnDownloadErrorEvent != null) sOnDownloadErrorEvent();
                while (mIsConnectError) yield return true;
                yield return sMono.StartCoroutine(UploadVer(iData, iOnError));
            }
            else
            {
                if (iOnError != null) iOnError(2, aError);
            }
        }
        else
        {
            // Merges the reply into iData, stores the new version numbers in mVerData and saves
            // both files.
            iData = TextAssetToDataList(iData, aWWW.text);
            Debug.Log(sDataCount);
            // Any entries in the reply are downloaded and the server is asked again with the new
            // versions; an empty reply means the client is current.
            if (sDataCount != 0)//連線中版本有變動、再次連線
            {
                yield return sMono.StartCoroutine(LoadUpdateList(iData, iOnError));
            }
            else
            {
                Debug.Log("FTP Update Finish");
                yield return true;
            }
        }
    }
    //得到主機列表
    public static IEnumerator GetSeverList()
    {
        // Expected reply: one server per line as "name|host|state".
        string aUrl = sSeverListPath + "?os=android";
        Debug.Log(aUrl);
        WWW aWWW = new WWW(aUrl);
        yield return aWWW;
        if (aWWW.error != null && aWWW.error != string.Empty)
        {
            Debug.Log(aWWW.url);
            string aError = aWWW.error;
            Debug.Log(aError);

            // Any request error counts as a connection failure here, so the host is asked to act
            // and the request is repeated.
            mIsConnectError = true;
            if (sOnDownloadErrorEvent != null) sOnDownloadErrorEvent();
            while (mIsConnectError) yield return true;
            yield return sMono.StartCoroutine(GetSeverList());

            try { aWWW.Dispose(); }
            catch { }
        }
        else
        {
            // A reply containing "Error" or an empty reply raises sOnSeverErrorEvent rather than
            // the download event.
            if (aWWW.text.Contains("Error") || aWWW.text == string.Empty)
            {
                mIsConnectError = true;
                if (sOnSeverErrorEvent != null) sOnSeverErrorEvent();
                while (mIsConnectError) yield return true;
                yield return sMono.StartCoroutine(GetSeverList());
            }
            // Parses the reply lines into sSeverList.
            TextAssetToSeverList(aWWW.text);
            Debug.Log("GetSeverListFinish");
        }
    }

    //下载资源
    private static IEnumerator DownLoadSurplusItem(List<TAssetDataType> iUpdataList, TOnIntString iOnError)
    {
        yield return true;
        // Recomputed as the sum of FileSize2 so the progress total covers only this batch.
        sMaxSize = 0;
        for (int i = 0; i < iUpdataList.Count; i++)
        {
            sMaxSize += iUpdataList[i].FileSize2;
        }
        StartLoadEvent(1, iUpdataList.Count);
        for (int i = 0; i < iUpdataList.Count; i++)
        {
            // Reset before each file so an early exit inside DownLoadUpdateAsset counts as a
            // failure.
            mIsUpdateSucess = false;
            yield return sMono.StartCoroutine(DownLoadUpdateAsset(iUpdataList[i], iOnError));
            if (mIsUpdateSucess)
            {
                // A finished entry is removed and i is stepped back so the next element, now at
                // the same index, is not skipped; with three entries and the first succeeding, the
                // next pass checks the new element 0.
                iUpdataList.RemoveAt(i);
                i--;
            }
            // Saved after every file so an interruption resumes with only the entries still
            // pending.
            XmlSaveLoad<TAssetDataType[]>.SaveXML(cUpdateFileName, iUpdataList.ToArray());
        }
    }
    /// <summary>
    /// Returns 0 when the request succeeded with the expected size, 1 for a lost connection (caller
    /// retries), and 2 for any other error or a size mismatch.
    /// </summary>
    private static int CheckUpdateWWW(WWW iWWW, string iFileName, ulong iFileSize, TOnIntString iOnError)
    {
        if (iWWW.error != null && iWWW.error != string.Empty)
        {
            Debug.Log(iWWW.url);
            string aStr = iFileName + " - " + iWWW.error;
            string aErrorStr = iWWW.error;
            Debug.Log(aStr);
            if (iOnError != null) iOnError(2, aStr);
            if (aErrorStr.Contains("No route to host")
                || aErrorStr.Contains("couldn't connect to host")
                || aErrorStr.Contains("Could not connect to the server")
                || aErrorStr.Contains("The Internet connection appears to be offline")
                || aErrorStr.Contains("The request timed out"))
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }
        else
        {
            // Compares the received byte count with the listed compressed size; a list value of
            // 2048 with 2000 bytes received reports code 3 and returns 2.
            if (iWWW.size != (long)iFileSize)
            {
                string aStr = iFileName + " size error or no file [" + iWWW.size + " != " + iFileSize + "]";
                Debug.Log(aStr);
                if (iOnError != null) iOnError(3, aStr);
                return 2;
            }
        }
        return 0;
    }

    //下載(解壓縮)資料
    private static IEnumerator DownLoadUpdateAsset(TAssetDataType iData, TOnIntString iOnError)
    {
        yield return true;
        // DLoadPath is the download address; FileName plus SecondName forms the local file name.
        string aDLoadPath = iData.DLoadPath;
        string aSecondFileName = iData.SecondName;
        string aUpdateFileName = iData.FileName;
        ulong aFileSize = iData.FileSize;
        ulong aFileSize2 = iData.FileSize2;
        string aSavePath = Application.temporaryCachePath + "/" + sSavePath + "/";
        string aFilePath = aSavePath + aUpdateFileName + aSecondFileName;
        // Rejects names that resolve outside the download folder, such as one containing "../".
        if (!Path.GetFullPath(aFilePath).StartsWith(Path.GetFullPath(aSavePath)))
            yield break; //檔名不可離開下載資料夾
        Directory.CreateDirectory(aSavePath);
        // Any earlier copy is deleted before the download starts.
        if (File.Exists(aFilePath))
        {
            File.Delete(aFilePath);
        }

        LoadOneStartEvent(aUpdateFileName);
        Debug.Log("start update " + aUpdateFileName);
        //切開檔名，將中間含有特殊符號的轉成UTF8可接受的類型
        string[] aStrAy = aDLoadPath.Split('/');
        string aURLStr = aStrAy[aStrAy.Length - 1].Replace(" ", "%20").Replace("@", "%40");
        int aIndex = aDLoadPath.LastIndexOf("/");
        aDLoadPath = aDLoadPath.Substring(0, aIndex + 1) + aURLStr;
        WWW aWWW = new WWW(aDLoadPath);
        // Exposed so Progress can report it and Updata can dispose it.
        mNowUseWWW = aWWW;
        yield return aWWW;

        int aCheck = CheckUpdateWWW(aWWW, aUpdateFileName, aFileSize2, iOnError);
        if (aCheck != 0)
        {
            mIsUpdateSucess = false;
            // After a lost connection the coroutine waits for the host and downloads the same
            // entry again; that inner call sets mIsUpdateSucess itself, so its result is what
            // DownLoadSurplusItem sees.
            if (aCheck == 1)
            {
                mIsConnectError = true;
                if (sOnDownloadErrorEvent != null) sOnDownloadErrorEvent();
                while (mIsConnectError) yield return true;
                yield return sMono.StartCoroutine(DownLoadUpdateAsset(iData, iOnError));
            }
            try { aWWW.Dispose(); }
            catch { }
            // For code 2 mIsUpdateSucess stays false, so the entry remains in the pending list.
            yield break;
        }
        else
        {
            mIsUpdateSucess = true;
        }

        Debug.Log("end update " + aUpdateFileName);
        // Reports the received size in KB to sOnLoadOneOK.
        LoadFinishOKEvent(aWWW.size);
        mNowUseWWW = null;
        try
        {
            using (FileStream streamWriter = File.Create(aFilePath))
            {
                Debug.Log(aFilePath);
                // The response is read as a zip archive and only its first entry is written to
                // aFilePath.
                MemoryStream aInput = new MemoryStream(aWWW.bytes, 0, aWWW.bytes.Length);
                ZipInputStream aZipInput = new ZipInputStream(aInput);
                ZipEntry aZipEntry = aZipInput.GetNextEntry();
                // An archive with no entries ends here; the file created above stays empty and
                // mIsUpdateSucess keeps its true value.
                if (aZipEntry == null)
                {
                    try { aWWW.Dispose(); }
                    catch { }
                    yield break;
                }
                // Copy buffer of the compressed size plus 1024 bytes.
                byte[] buffer = new byte[aFileSize2 + 1024];
                StreamUtils.Copy(aZipInput, streamWriter, buffer);
            }
        }
        catch
        {
            // Any file or archive failure marks the download unsuccessful, so the entry stays in
            // the pending list for a later run.
            Debug.Log("DownLoadUpdateAsset Error : " + aUpdateFileName);
            mIsUpdateSucess = false;
        }
        try { aWWW.Dispose(); }
        catch { }
    }
    //資料紅立
    private static void TextAssetToSeverList(string iText)
    {
        Debug.Log(iText);
        if (iText == string.Empty) return;
        sMaxSize = 0;
        string[] aAy = iText.Replace("\r", string.Empty).Replace("\t", string.Empty).Split('\n');
        for (int i = 0, iMax = aAy.Length; i < iMax; i++)
        {
            TSeverInfoData aData = new TSeverInfoData();
            string[] aDataStrAy = aAy[i].Split('|');
            if (aDataStrAy.Length < 3 || aDataStrAy == null)
            {
                continue;
            }
            else
            {
                aData.SeverName = aDataStrAy[0];
                aData.SeverIP = aDataStrAy[1];
                aData.State = Extension.ToByte(aDataStrAy[2]);
            }
            sSeverList.Add(aData);
        }
    }
    //除錯用階段
    private static List<TAssetDataType> TextAssetToDataList(List<TAssetDataType> iUpdataList, string iText)
    {
        Debug.Log(iText);
        sDataCount = 0;
        // An empty reply returns the list unchanged with sDataCount at 0, which ends the update
        // loop.
        if (iText == string.Empty) return iUpdataList;
        sMaxSize = 0;
        string[] aAy = iText.Replace("\r", string.Empty).Replace("\t", string.Empty).Split('\n');
        string[] aStrAy = aAy[0].Split('|');
        // A first line with fewer than three fields also returns without saving anything, with
        // sDataCount at 0.
        if (aStrAy.Length < 3) return iUpdataList;
        TUpdataVer aVer = new TUpdataVer();
        // Empty version fields keep the default value of a new TUpdataVer.
        if (aStrAy[0] != null && aStrAy[0] != string.Empty)
        {
            aVer.SmallVer = Extension.ToUlong(aStrAy[0]);
        }
        if (aStrAy[1] != null && aStrAy[1] != string.Empty)
        {
            aVer.FullVer = Extension.ToUlong(aStrAy[1]);
        }
        if (aStrAy[2] != null && aStrAy[2] != string.Empty)
        {
            aVer.GpuVer = Extension.ToUlong(aStrAy[2]);
        }
        // Versions are replaced in memory now and saved at the end, before any file of this reply
        // is downloaded.
        mVerData = aVer;
        for (int i = 1, iMax = aAy.Length; i < iMax; i++)
        {
            TAssetDataType aData = new TAssetDataType(true);
            string[] aDataStrAy = aAy[i].Split('|');
            if (aDataStrAy.Length < 5 || aDataStrAy == null)
            {
                continue;
            }
            else
            {
                aData.FileName = aDataStrAy[0];
                aData.FileSize = Extension.ToUlong(aDataStrAy[1]);
                aData.FileSize2 = Extension.ToUlong(aDataStrAy[2]);
                aData.SecondName = aDataStrAy[3];
                aData.DLoadPath = aDataStrAy[4];
            }
            sDataCount++;
            bool aIsSuccess = false;
            for (int i2 = 0; i2 < iUpdataList.Count; i2++)
            {
                // Matching is by FileName only, so a re-listed file takes the newer sizes, second
                // name and address.
                if (iUpdataList[i2].FileName == aData.FileName)
                {
                    iUpdataList[i2] = aData;
                    aIsSuccess = true;
                    break;
                }
            }
            if (!aIsSuccess) iUpdataList.Add(aData);
            // Sum of the compressed sizes of all accepted entries, used as the batch total.
            sMaxSize += Extension.ToUlong(aDataStrAy[2]);
        }
        // Saved immediately so an interruption during the downloads resumes from this merged list.
        XmlSaveLoad<TAssetDataType[]>.SaveXML(cUpdateFileName, iUpdataList.ToArray());
        XmlSaveLoad<TUpdataVer>.SaveXML(cUpdateVerName, aVer);
        return iUpdataList;
    }

    //下載完執行動作
    public static void StartLoad(TOnEvent iOnAllLoad, params TLoadAssetType[] iLoadInfoAy)
    {
        StartLoadEvent(2, iLoadInfoAy.Length * 2);
        LoadNext(iOnAllLoad, -1, iLoadInfoAy);
    }
    /// <summary>
    /// The caller passes the index just finished; each such call reports a 0 KB completion, and
    /// iOnAllLoad fires when index + 1 reaches the array length. For two items: StartLoad gives 0,
    /// LoadNext(…, 0) gives 1, LoadNext(…, 1) gives 2 and fires.
    /// </summary>
    public static void LoadNext(TOnEvent iOnAllLoad, int iIndex, params TLoadAssetType[] iLoadInfoAy)
    {
        if (iIndex > -1)
        {
            LoadFinishOKEvent(0);
        }
        iIndex++;
        if (iIndex >= iLoadInfoAy.Length)
        {
            if (iOnAllLoad != null) iOnAllLoad();
        }
    }

    /// <summary>
    /// Same flow, with the callback and iData wrapped in TLoadAssetType2 so the callback receives
    /// iData when all items are done.
    /// </summary>
    public static void StartLoad(TOnObject iOnAllLoad, object iData, params TLoadAssetType[] iLoadInfoAy)
    {
        StartLoadEvent(2, iLoadInfoAy.Length * 2);
        TLoadAssetType2 aNextType = new TLoadAssetType2(iOnAllLoad, iData);
        LoadNext(aNextType, -1, iLoadInfoAy);
    }
    public static void LoadNext(TLoadAssetType2 iLoadData, int iIndex, params TLoadAssetType[] iLoadInfoAy)
    {
        if (iIndex > -1)
        {
            LoadFinishOKEvent(0);
        }
        iIndex++;
        if (iIndex >= iLoadInfoAy.Length)
        {
            if (iLoadData.OnFinish != null) iLoadData.OnFinish(iLoadData.TmpValue);
        }
    }

    /// <summary>
    /// Linear search by name: a match is incremented or decremented; a missing name on decrement
    /// only logs a warning, and on increment the array grows by one slot with count 1.
    /// </summary>
    private static void CheckSaveBundleName(string iName, bool iIsAdd)
    {
        for (int i = 0; i < sBundleAy2.Length; i++)
        {
            if (sBundleAy2[i].Name == iName)
            {
                if (iIsAdd) sBundleAy2[i].UseCount++;
                else sBundleAy2[i].UseCount--;
                return;
            }
        }
        if (!iIsAdd)
        {
            Debug.LogWarning("there is no any bundle can delete count for [" + iName + "]");
            return;
        }
        int aTmpLen = sBundleAy2.Length;
        System.Array.Resize(ref sBundleAy2, aTmpLen + 1);
        sBundleAy2[aTmpLen].Name = iName;
        sBundleAy2[aTmpLen].UseCount = 1;
    }

    //加入建構資料
    public static bool AddBundleOneUseCount(string iName, ref Object[] iBundleAy)
    {
        if (!sBundleAy.ContainsKey(iName)) return false;
        TBundleDataType aBundle = sBundleAy[iName];
        iBundleAy = aBundle.BundleAy;
        aBundle.UseCount++;
        // Writes the modified copy back, which keeps the new count even if TBundleDataType is a
        // value type.
        sBundleAy[iName] = aBundle;
        CheckSaveBundleName(iName, true);
        return true;
    }
    //讀取建構資料
    private static IEnumerator LoadBundleCheck(string iPath, bool iIsURL)
    {
        WWW aWWW;
        if (iIsURL)
        {
            System.Uri aUri = new System.Uri(iPath);
            aWWW = new WWW(aUri.AbsoluteUri);
        }
        else
        {
            aWWW = new WWW(iPath);
        }
        mNowUseWWW = aWWW;
        yield return aWWW;
        mNowUseWWW = null;
        if (aWWW.error == null && (aWWW.assetBundle != null))
        {
            mLoadOKWWW = aWWW;
        }
        else
        {
            aWWW.Dispose();
            mLoadOKWWW = null;
        }
    }
    private static bool IsFileExist(string iPath)
    {
        return true;
    }
    /// <summary>
    /// Tries paths in fixed order and stops at the first that loads: the cache folder, then inside
    /// the APK (Android and AndroidFTP), then StreamingAssets. Within each place the country suffix
    /// is tried before none, and sBaseFileName before sBaseFileName2; with prefix "Pad_", name
    /// "Hero" and suffix S the first path ends in "Pad_Hero" + S + ".unity3d".
    /// </summary>
    private static IEnumerator InPutStrLoadBundle(string iFileName)
    {
        string aPathName = null;

        //第一次尝试，在临时缓存目录下查找.unity3d文件
        aPathName = "file://" + Application.temporaryCachePath + "/" + sSavePath + "/" + sBaseFileName + iFileName + sCountryFileAy[(int)eCountry] + ".unity3d";
        if (IsFileExist(aPathName.Replace("file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, true));
            if (mLoadOKWWW != null)
            {
                yield break;
            }
        }

        //第二次尝试，在临时缓存目录下查找.unity3d文件
        aPathName = "file://" + Application.temporaryCachePath + "/" + sSavePath + "/" + sBaseFileName2 + iFileName + sCountryFileAy[(int)eCountry] + ".unity3d";
        if (IsFileExist(aPathName.Replace("file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, true));
            if (mLoadOKWWW != null)
            {
                yield break;
            }
            
        }
        
        //第三次尝试，在临时缓存目录下查找.unity3d文件
        aPathName = "file://" + Application.temporaryCachePath + "/" + sSavePath + "/" + sBaseFileName + iFileName + ".unity3d";
        if (IsFileExist(aPathName.Replace("file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, true));
            if (mLoadOKWWW != null)
            {
                yield break;
            }         
        }
        
        //第四次尝试，在临时缓存目录下查找.unity3d文件
        aPathName = "file://" + Application.temporaryCachePath + "/" + sSavePath + "/" + sBaseFileName2 + iFileName + ".unity3d";
        if (IsFileExist(aPathName.Replace("file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, true));
            if (mLoadOKWWW != null)
            {
                yield break;
            }
            
        }
        
        //第五次尝试，在 Android 文件下查找.unity3d文件
        aPathName = "jar:file://" + Application.dataPath + "!/assets/Android/" + sBaseFileName + iFileName + sCountryFileAy[(int)eCountry] + ".unity3d";
        if (IsFileExist(aPathName.Replace("jar:file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, false));
            if (mLoadOKWWW != null)
            {
                yield break;
            }    
        }
        
        
        //第六次尝试，在 AndroidFTP 文件下查找.unity3d文件
        aPathName = "jar:file://" + Application.dataPath + "!/assets/AndroidFTP/" + sBaseFileName + iFileName + sCountryFileAy[(int)eCountry] + ".unity3d";
        if (IsFileExist(aPathName.Replace("jar:file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, false));
            if (mLoadOKWWW != null)
            {
                yield break;
            }
        }

        //第七次尝试，在 Android 文件下查找.unity3d文件
        aPathName = "jar:file://" + Application.dataPath + "!/assets/Android/" + sBaseFileName2 + iFileName + sCountryFileAy[(int)eCountry] + ".unity3d";
        if (IsFileExist(aPathName.Replace("jar:file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, false));
            if (mLoadOKWWW != null)
            {
                yield break;
            }
        }

        //第八次尝试，在 AndroidFTP 文件下查找.unity3d文件
        aPathName = "jar:file://" + Application.dataPath + "!/assets/AndroidFTP/" + sBaseFileName2 + iFileName + sCountryFileAy[(int)eCountry] + ".unity3d";
        if (IsFileExist(aPathName.Replace("jar:file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, false));
            if (mLoadOKWWW != null)
            {
                yield break;
            }
        }
              
        //第九次尝试，在 Android 文件下查找.unity3d文件
        aPathName = "jar:file://" + Application.dataPath + "!/assets/Android/" + sBaseFileName + iFileName + ".unity3d";
        if (IsFileExist(aPathName.Replace("jar:file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, false));
            if (mLoadOKWWW != null)
            {
                yield break;
            }
        } 
        
        //第十次尝试，在 AndroidFTP 文件下查找.unity3d文件
        aPathName = "jar:file://" + Application.dataPath + "!/assets/AndroidFTP/" + sBaseFileName + iFileName + ".unity3d";
        if (IsFileExist(aPathName.Replace("jar:file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, false));
            if (mLoadOKWWW != null)
            {
                yield break;
            }
        }    
        
        //第十一次尝试，在 Android 文件下查找.unity3d文件
        aPathName = "jar:file://" + Application.dataPath + "!/assets/Android/" + sBaseFileName2 + iFileName + ".unity3d";
        if (IsFileExist(aPathName.Replace("jar:file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, false));
            if (mLoadOKWWW != null)
            {
                yield break;
            }
        }
        
        //第十二次尝试，在 AndroidFTP 文件下查找.unity3d文件
        aPathName = "jar:file://" + Application.dataPath + "!/assets/AndroidFTP/" + sBaseFileName2 + iFileName + ".unity3d";
        if (IsFileExist(aPathName.Replace("jar:file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, false));
            if (mLoadOKWWW != null)
            {
                yield break;
            }
        }



        //外景读取备用目录

        //第十三次尝试，在游戏目录下StreamingAssets文件下查找.unity3d文件
		aPathName = "file://" + Application.dataPath + "/StreamingAssets/Android/" + sBaseFileName + iFileName + sCountryFileAy[(int)eCountry] + ".unity3d";
        if (IsFileExist(aPathName.Replace("file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, false));
            if (mLoadOKWWW != null)
            {
                yield break;
            }
        }
        
        //第十四次尝试，在游戏目录下StreamingAssets文件下查找.unity3d文件
		aPathName = "file://" + Application.dataPath + "/StreamingAssets/AndroidFTP/" + sBaseFileName + iFileName + sCountryFileAy[(int)eCountry] + ".unity3d";
        if (IsFileExist(aPathName.Replace("file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, false));
            if (mLoadOKWWW != null)
            {
                yield break;
            }
        }
        
        //第十五次尝试，在游戏目录下StreamingAssets文件下查找.unity3d文件
		aPathName = "file://" + Application.dataPath + "/StreamingAssets/Android/" + sBaseFileName2 + iFileName + sCountryFileAy[(int)eCountry] + ".unity3d";
        if (IsFileExist(aPathName.Replace("file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, false));
            if (mLoadOKWWW != null)
            {
                yield break;
            }
        }
        
        //第十六次尝试，在游戏目录下StreamingAssets文件下查找.unity3d文件
		aPathName = "file://" + Application.dataPath + "/StreamingAssets/AndroidFTP/" + sBaseFileName2 + iFileName + sCountryFileAy[(int)eCountry] + ".unity3d";
        if (IsFileExist(aPathName.Replace("file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, false));
            if (mLoadOKWWW != null)
            {
                yield break;
            }
        }
        
        //第十七次尝试，在游戏目录下StreamingAssets文件下查找.unity3d文件
		aPathName = "file://" + Application.dataPath + "/StreamingAssets/Android/" + sBaseFileName + iFileName + ".unity3d";
        if (IsFileExist(aPathName.Replace("file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, false));
            if (mLoadOKWWW != null)
            {
                yield break;
            }
        }
        
        //第十八次尝试，在游戏目录下StreamingAssets文件下查找.unity3d文件
		aPathName = "file://" + Application.dataPath + "/StreamingAssets/AndroidFTP/" + sBaseFileName + iFileName + ".unity3d";
        if (IsFileExist(aPathName.Replace("file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, false));
            if (mLoadOKWWW != null)
            {
                yield break;
            }
        }
        
        //第十九次尝试，在游戏目录下StreamingAssets文件下查找.unity3d文件
		aPathName = "file://" + Application.dataPath + "/StreamingAssets/Android/" + sBaseFileName2 + iFileName + ".unity3d";
        if (IsFileExist(aPathName.Replace("file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, false));
            // The last two attempts end the search whatever the result, leaving mLoadOKWWW as
            // LoadBundleCheck set it; when every attempt fails it is null.
            yield break;
        }
        
        //第二十次尝试，在游戏目录下StreamingAssets文件下查找.unity3d文件
		aPathName = "file://" + Application.dataPath + "/StreamingAssets/AndroidFTP/" + sBaseFileName2 + iFileName + ".unity3d";
        if (IsFileExist(aPathName.Replace("file://", string.Empty)))
        {
            yield return sMono.StartCoroutine(LoadBundleCheck(aPathName, false));
            yield break;
        }
    }
    /// <summary>
    /// Does nothing when iOnLoadFin is null. A cached bundle gets its use count raised and is
    /// passed straight to the callback; otherwise the bundle is searched for, loaded and cached
    /// first.
    /// </summary>
    public static IEnumerator LoadAsset(BundleInfoType iBundleInfo, TOnAssetBundle iOnLoadFin)
    {
        if (iOnLoadFin == null) yield break;
        Object[] aBundleAy = null;
        //加入建构资料
        if (AddBundleOneUseCount(iBundleInfo.Name, ref aBundleAy))
        {
            yield return sMono.StartCoroutine(iOnLoadFin(aBundleAy));
            yield break;
        }
        //讀取建構資料
        yield return sMono.StartCoroutine(InPutStrLoadBundle(iBundleInfo.Name));
        if (mLoadOKWWW != null)
        {
            aBundleAy = mLoadOKWWW.assetBundle.LoadAll();
            AddBundle(iBundleInfo.Name, aBundleAy);
            // Unload(false) releases the bundle data while the objects already in aBundleAy stay
            // usable.
            mLoadOKWWW.assetBundle.Unload(false);
            mLoadOKWWW.Dispose();
            mLoadOKWWW = null;
            CheckSaveBundleName(iBundleInfo.Name, true);
            yield return sMono.StartCoroutine(iOnLoadFin(aBundleAy));
        }
        else
        {
            Debug.Log("Lost File : " + iBundleInfo.Name);
            // When no path loads, iOnLoadFin is not called; sOnLostFile gets the name instead.
            if (sOnLostFile != null) sOnLostFile(iBundleInfo.Name);
        }
    }

    private static void StartLoadEvent(byte iKind, int iCount)
    {
        // Sizes go out in KB: an sMaxSize of 2048000 bytes reports 2000.
        if (sOnStartLoad != null) sOnStartLoad(iKind, iCount, (float)sMaxSize / 1024f);
    }
    private static void LoadFinishOKEvent(float iSize)
    {
        if (sOnLoadOneOK != null) sOnLoadOneOK(iSize / 1024f);
    }
    private static void LoadOneStartEvent(string iFileName)
    {
        if (sOnLoadOneStart != null) sOnLoadOneStart(iFileName);
    }
    /// <summary>
    /// Lookup only, with no change to use counts; returns null when the name is not cached.
    /// </summary>
    public static Object[] GetBundle(string iName)
    {
        if (sBundleAy.ContainsKey(iName))
        {
            return sBundleAy[iName].BundleAy;
        }
        return null;
    }
    public static Object[] GetBundle(BundleInfoType iInfo)
    {
        return GetBundle(iInfo.Name);
    }
    /// <summary>
    /// Lowers the tally and, when the cached count is above zero, the cache count; reaching zero
    /// queues the name, and a count already at zero returns without queuing. Destruction waits for
    /// the FreeBundle() coroutine.
    /// </summary>
    public static void FreeBundle(string iName)
    {
        CheckSaveBundleName(iName, false);
        if (sBundleAy.ContainsKey(iName))
        {
            TBundleDataType aBundle = sBundleAy[iName];
            if (aBundle.UseCount > 0)
            {
                aBundle.UseCount--;
            }
            else
            {
                return;
            }
            sBundleAy[iName] = aBundle;
            if (aBundle.UseCount <= 0)
            {
                int aTmpLen = sWaitBundleFreeNameAy.Length;
                System.Array.Resize(ref sWaitBundleFreeNameAy, aTmpLen + 1);
                sWaitBundleFreeNameAy[aTmpLen] = iName;
            }
        }
    }
    public static void FreeBundle(BundleInfoType iInfo)
    {
        FreeBundle(iInfo.Name);
    }

    /// <summary>
    /// Coroutine that empties the queue: names not cached are skipped, and names whose count rose
    /// again are kept cached, though their queue entry is still cleared at the end. Each freed
    /// bundle costs one frame.
    /// </summary>
    public static IEnumerator FreeBundle()
    {
        yield return true;
        for (int i = 0; i < sWaitBundleFreeNameAy.Length; i++)
        {
            if (sBundleAy.ContainsKey(sWaitBundleFreeNameAy[i]))
            {
                if (sBundleAy[sWaitBundleFreeNameAy[i]].UseCount > 0) continue;
                for (int i2 = 0; i2 < sBundleAy[sWaitBundleFreeNameAy[i]].BundleAy.Length; i2++)
                {
                    if (sBundleAy[sWaitBundleFreeNameAy[i]].BundleAy[i2] != null)
                    {
                        // Exact type comparison, so only GameObject entries are destroyed; other
                        // assets only lose the reference held here.
                        if (sBundleAy[sWaitBundleFreeNameAy[i]].BundleAy[i2].GetType() == typeof(GameObject))
                        {
                            GameObject.DestroyObject(sBundleAy[sWaitBundleFreeNameAy[i]].BundleAy[i2]);
                        }
                    }
                    // Each slot is nulled so the shared array no longer references the object.
                    sBundleAy[sWaitBundleFreeNameAy[i]].BundleAy[i2] = null;
                }
                sBundleAy.Remove(sWaitBundleFreeNameAy[i]);
                yield return true;
            }
        }
        System.Array.Resize(ref sWaitBundleFreeNameAy, 0);
    }
    /// <summary>
    /// The first array stored under a name is kept; later calls with the same name change nothing.
    /// </summary>
    private static void AddBundle(string iName, Object[] iBundleAy)
    {
        if (sBundleAy.ContainsKey(iName) == false)
        {
            TBundleDataType aBundle = new TBundleDataType(sSourceBossObj, iBundleAy);
            sBundleAy.Add(iName, aBundle);
        }
    }

    /// <summary>
    /// Logs each name and count from the tally in sBundleAy2.
    /// </summary>
    public static void ShowDebugBundleData()
    {
        for (int i = 0; i < sBundleAy2.Length; i++)
        {
            Debug.Log(sBundleAy2[i].Name + " : " + sBundleAy2[i].UseCount);
        }
    }

    public static float Progress
    {
        get
        {
            // Reports 1 when no request is in flight and 0 when reading progress throws, such as
            // after the request was disposed.
            if (mNowUseWWW == null) return 1;
            try { return mNowUseWWW.progress; }
            catch { return 0; }
        }
    }
}
