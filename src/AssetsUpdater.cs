/*
 * Brings a local asset folder up to the asset version published on a server, with a state machine
 * that reports progress. Init sets the server base URL and the local folder. CheckVersion then
 * loads or rebuilds a local file list on a worker thread, and a coroutine diffs it against the
 * server's list into added, deleted and changed entries. StartUpdate deletes, creates and
 * downloads entries, resuming partial downloads recorded in downloads.txt, and then chains on its
 * own into decompressing the .z downloads and an MD5 verification pass; that pass writes
 * version.json and filelist.txt. Worker threads hand results and failures to
 * AsyncDispatcher.Dispatcher, and they share the is_exit flag to stop the remaining steps.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Security.Cryptography;
using CommonLang;
using UnityEngine;
using System.Linq;

/// <summary>
/// 检测版本、更新填充到本地文件夹,只是验证、解压、下载。
/// </summary>
public class AssetsUpdater : MonoBehaviour
{
	/// <summary>
	/// Name of the version file on the server and in localDir. Init strips it from a URL that ends
	/// with it, and DirWalk skips it so it never enters the file list.
	/// </summary>
	public const string VERSION_FILENAME = "version.json";
	/// <summary>
	/// Static, so every instance shares it. Init sets it, ProgressCheckVersion fetches version.json
	/// and filelist.sum from it, and GetCdnFileUrl falls back to it when no cdnUrl was published.
	/// </summary>
	public static string url;
	// CDN地址
	public string cdnUrl;
	/// <summary>
	/// Root of all local reads and writes. GetLocalPath refuses any relative path that resolves
	/// outside it.
	/// </summary>
	public DirectoryInfo localDir;
	/// <summary>
	/// Set only by the constructor, and only when streaming assets are a plain folder holding
	/// filelist.txt. While it is null and the build has an exported version, assetsOutOfDate forces
	/// a full scan.
	/// </summary>
	public string baseAssetsDir;
	/// <summary>
	/// 状态改变事件
	/// </summary>
	public DelegateStateChange OnStateChange;
	/// <summary>
	/// 状态改变委托
	/// </summary>
	public delegate void DelegateStateChange(State oldState);
	/// <summary>
	/// 错误码
	/// </summary>
	public enum ErrorCode
	{
		/// <summary>
		/// 网络不可达
		/// </summary>
		ErrorUnreachable,
		/// <summary>
		/// 本地存储空间不足
		/// </summary>
		ErrorNotEnoughStorage,
		/// <summary>
		/// 服务器连接失败
		/// </summary>
		ErrorConnectFail,
		/// <summary>
		/// 服务器访问失败
		/// </summary>
		ErrorServer,
		/// <summary>
		/// 客户端版本太旧
		/// </summary>
		ErrorTooOld,
		/// <summary>
		/// 请求超时
		/// </summary>
		ErrorTimeout,
		/// <summary>
		/// 资源包解压失败
		/// </summary>
		ErrorDecompress,
		/// <summary>
		/// 资源包校验失败
		/// </summary>
		ErrorVerify,
		/// <summary>
		/// 未分类错误
		/// </summary>
		ErrorUnknown
	}
	/// <summary>
	/// 更新状态
	/// </summary>
	public enum State
	{
		StateCopyAssets,
		/// <summary>
		/// A normal run goes StateInit, StateCheckVersion, then StateFinished or StateAskUpdate;
		/// after StartUpdate it goes StateUpdate, StateDecompress, StateVerify, StateFinished. Any
		/// stage can end in StateFaied.
		/// </summary>
		StateInit,
		StateCheckVersion,
		StateAskUpdate,
		StateUpdate,
		StateDecompress,
		StateVerify,
		StateFinished,
		StateFaied
	}

	/// <summary>
	/// 文件校验项
	/// </summary>
	public class FileChecksum
	{
		/// <summary>
		/// 文件名
		/// </summary>
		public string filename;
		/// <summary>
		/// 文件MD5
		/// </summary>
		public string md5checksum;
		/// <summary>
		/// 文件大小（字节数）
		/// </summary>
		public long filesize;
		/// <summary>
		/// 压缩后的大小（字节数）
		/// </summary>
		public long zipsize;
		/// <summary>
		/// 版本后缀
		/// </summary>
		public string suffix;
		/// <summary>
		/// 下载文件名
		/// </summary>
		public string downloadname
		{
			get
			{
				// Builds the name used both on the server and for the local download file. For
				// example, filename "ui/a.bundle", suffix "3" and zipsize 900 give
				// "ui/a.bundle_3.z"; with no suffix and zipsize 0 it is just the filename.
				StringBuilder sb = new StringBuilder(filename);
                if (!string.IsNullOrEmpty(suffix))
                {
                    sb.Append("_");
                    sb.Append(suffix);
                }
				if (zipsize > 0)
				{
					sb.Append(".z");
				}
				return sb.ToString();
			}
		}
		/// <summary>
		/// 下载大小
		/// </summary>
		public long downloadsize
		{
			get
			{
				// Bytes expected over the wire: the compressed size when the entry is zipped,
				// otherwise the plain file size.
				if (zipsize > 0)
				{
					return zipsize;
				}
				return filesize;
			}
		}
	}
	#region 私有成员
	/// <summary>
	/// 已下载文件项
	/// </summary>
	class DownloadInfo
	{
		/// <summary>
		/// Remembers which md5 a partial download was started for, so CheckDownloadedSize can
		/// discard the partial once the server entry changes.
		/// </summary>
		public string filename;
		public string md5checksum;
	}

	// 领域异常
	class AssetsUpdaterException : Exception
	{
		/// <summary>
		/// Thrown for bad paths and unusable HTTP responses. DownloadFile catches it apart from
		/// other exceptions so that its message goes into the error text.
		/// </summary>
		public AssetsUpdaterException(string message) : base(message) { }
	}

    /// <summary>
    /// 按名称比较FileChecksum相等性
    /// </summary>
    class EqualityComparerFilename : IEqualityComparer<FileChecksum>
    {
        public bool Equals(FileChecksum x, FileChecksum y)
        {
            // Matching by name alone lets CompareFileList take set differences of server and local
            // lists with Except.
            return x.filename == y.filename;
        }

        public int GetHashCode(FileChecksum obj)
        {
            return obj.filename.GetHashCode();
        }
    }

    /// <summary>
    /// 按名称、大小、Md5比较FileChecksum相等性
    /// </summary>
    class EqualityComparerChecksum : IEqualityComparer<FileChecksum>
    {
        public bool Equals(FileChecksum x, FileChecksum y)
        {
            // Name, size and md5 must all agree. A server entry that differs from the local entry
            // of the same name in any of them counts as changed.
            return x.filename == y.filename && x.filesize == y.filesize && x.md5checksum == y.md5checksum;
        }

        public int GetHashCode(FileChecksum obj)
        {
            // Hashing on md5 alone agrees with Equals, because equal entries always share an md5.
            return obj.md5checksum.GetHashCode();
        }
    }
    #endregion
    /// <summary>
    /// 构造方法
    /// </summary>
	public AssetsUpdater()
	{
        // OnStateChange is still null during construction, so this assignment fires no callback.
        state = State.StateInit;
        // A streaming assets path with "://" is a URL into a package that File cannot read, so
        // baseAssetsDir is left null.
        if (!Application.streamingAssetsPath.Contains("://"))
        {
            if (File.Exists(Path.Combine(Application.streamingAssetsPath, "filelist.txt")))
            {
                baseAssetsDir = Application.streamingAssetsPath;
            }
            else
            {
                Debuger.Log(Path.Combine(Application.streamingAssetsPath, "filelist.txt") + "isn't exist");
            }
        }
        else
        {
            Debuger.Log("Application.streamingAssetsPath(" + Application.streamingAssetsPath + ") dosen't contains '://'");
        }
	}

    /// <summary>
    /// 当前状态
    /// </summary>
    public State state
    {
        get
        {
            return _state;
        }
        set
        {
            // Listeners receive the previous state and read the new one from state. The callback
            // runs on whichever thread assigns the property.
            State s = _state;
            _state = value;
            if (OnStateChange != null)
            {
                OnStateChange(s);
            }
        }
    }
    #region 更新
    /// <summary>
    /// 启动更新
    /// </summary>
    public void Start()
    {
        // Resets the one-second download speed sampling that Update relies on.
        last_update_time = Time.realtimeSinceStartup;
        last_update_download_bytes = 0;
        download_speed_BPS = 0;
    }

    public void Update()
    {
        float t = Time.realtimeSinceStartup;

        // Samples about once a second. For example, loadedSize going from 1,500,000 to 3,000,000
        // over 1.5 s gives download_speed_BPS 1,000,000.
        if (t - last_update_time >= 1.0f)
        {
            float delta_time = t - last_update_time;
            long delta_bytes = loadedSize - last_update_download_bytes;
            download_speed_BPS = (long)(delta_bytes / delta_time);

            last_update_time = t;
            last_update_download_bytes = loadedSize;
        }
    }

	/// <summary>
	/// 完成初始化配置
	/// </summary>
    /// <param name="initUrl">资源包服务器地址</param>
    /// <param name="localDir">资源包本地文件夹</param>
	public void Init(string initUrl, DirectoryInfo localDir)
	{
        // Also resets the state, so a new check can start after a finished or failed run.
        state = State.StateInit;
		this.localDir = localDir;
        // 根据版本号计算真实地址
        if (!initUrl.EndsWith(VERSION_FILENAME))
        {
            if (!initUrl.EndsWith("/"))
            {
                initUrl = initUrl + "/";
            }
            url = initUrl + "Android";
        }
        else
        {
            url = initUrl.Substring(0, initUrl.Length - VERSION_FILENAME.Length);
        }
	}

	/// <summary>
	/// 检查版本号
	/// </summary>
	public void CheckVersion()
	{
        // Ignores a repeated call while a check is already running.
        if (state == State.StateCheckVersion)
        {
            return;
        }
        state = State.StateCheckVersion;
		totalSize = 0;
		loadedSize = 0;
		// The offline failure is queued through the dispatcher instead of being set here, so the
		// caller sees the state change after this method returns.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			AsyncDispatcher.Dispatcher(delegate()
			{
				error = LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_network_invalid");
				errorCode = ErrorCode.ErrorUnreachable;
				state = State.StateFaied;
			});
		}
		else
		{
			// ThreadCalcChecksum builds localFileDict and then starts ProgressCheckVersion.
			workThread = new Thread(ThreadCalcChecksum);
			workThread.IsBackground = true;
			workThread.Start();
		}
	}

	/// <summary>
	/// 开始更新
	/// </summary>
	public void StartUpdate()
	{
        // Ignores a repeated call while an update is running.
        if (state == State.StateUpdate)
        {
            return;
        }
        state = State.StateUpdate;
		loadedSize = 0;
		// 检查磁盘是否有足够空间
		if (totalSize > GetAvailableStorageSpace())
		{
			// totalSize is the download total from CompareFileList, with bytes that can be resumed
			// already taken off.
			AsyncDispatcher.Dispatcher(delegate()
			{
				error = string.Format(LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_space_notenough"), FileSizeText(totalSize));
				errorCode = ErrorCode.ErrorNotEnoughStorage;
				state = State.StateFaied;
			});
		}
		else
		{
			// ThreadUpdate deletes, creates and downloads, then queues StartDecompress on success.
			workThread = new Thread(ThreadUpdate);
			workThread.IsBackground = true;
			workThread.Start();
		}
	}

	/// <summary>
	/// 退出处理
	/// </summary>
	public void OnDestroy()
	{
        // 禁止再访问状态变量
		is_exit = true;
		// 中断工作线程
        if (workThread != null && workThread.IsAlive)
		{
			workThread.Abort();
		}
	}

	/// <summary>
	/// 中断更新
	/// </summary>
	public void AbortUpdate()
	{
		// Only raises the flag. Download and decompress loops stop at their next check without
		// changing state, and each worker thread clears the flag again when it starts.
		is_exit = true;
	}

	#endregion

	#region 变量
	/// <summary>
	/// 当前状态
	/// </summary>
	private State _state;
	/// <summary>
	/// 退出标志位
	/// </summary>
	private bool is_exit = false;
	/// <summary>
	/// 错误信息
	/// </summary>
	public string error;
	/// <summary>
	/// 错误码
	/// </summary>
	public ErrorCode errorCode;
	/// <summary>
	/// 资源包总大小
	/// </summary>
	public long totalSize;
	/// <summary>
	/// 已加载大小
	/// </summary>
	public long loadedSize;
	/// <summary>
	/// 当前文件加载大小
	/// </summary>
	public long currentLoadedSize;
	/// <summary>
	/// 当前文件总大小
	/// </summary>
	public long currentTotalSize;
	/// <summary>
	/// 当前下载的文件
	/// </summary>
	public FileChecksum currentDownloadFile;
	/// <summary>
	/// 文件IO缓冲区
	/// </summary>
	byte[] io_buffer = new byte[1024 * 1024];
	/// <summary>
	/// 工作线程
	/// </summary>
	private Thread workThread;
    /// <summary>
    /// 本地客户端版本
    /// </summary>
    string localVersion;
	/// <summary>
	/// 服务器版本
	/// </summary>
	string serverVersion;
    /// <summary>
    /// 文件完整列表
    /// </summary>
    List<FileChecksum> serverFilelist;
    /// <summary>
    /// 本地文件列表
    /// </summary>
    Dictionary<string, FileChecksum> localFileDict;
	/// <summary>
	/// 下载列表
	/// </summary>
	Dictionary<string, DownloadInfo> downloadList;
	/// <summary>
	/// 有差异文件列表
	/// </summary>
	List<FileChecksum> changedFilelist;
	/// <summary>
	/// 删除的文件列表
	/// </summary>
	List<FileChecksum> deletedFilelist;
	/// <summary>
	/// 新增文件列表
	/// </summary>
	List<FileChecksum> appendFilelist;
	/// <summary>
	/// 上次统计下载速度的时间
	/// </summary>
	private float last_update_time;
	/// <summary>
	/// 上次统计下载速度时的已下载大小
	/// </summary>
	private long last_update_download_bytes;
	/// <summary>
	/// 下载速度（字节/秒）
	/// </summary>
	public long download_speed_BPS;

	// 资源包校验文件
	void DirWalk(DirectoryInfo sDir, Dictionary<string, FileChecksum> result, bool clean = false, string path = "")
	{
		// Fills result with paths relative to the starting folder. Directories get a trailing "/",
		// an empty md5 and size 0; files get their MD5 and length. Keys overwrite entries already
		// present, so scanned files replace entries seeded from the base list. Dot entries and
		// bookkeeping files are skipped, and .z downloads are deleted when clean is true and are
		// otherwise kept out of the list.
		try
		{
			foreach (DirectoryInfo f in sDir.GetDirectories())
			{
				if (f.Name.StartsWith("."))
				{
					continue;
				}
				FileChecksum checksum = new FileChecksum();
				checksum.filename = path + f.Name;
				if (!checksum.filename.EndsWith("/"))
				{
					checksum.filename += '/';
				}
                checksum.md5checksum = string.Empty;
				checksum.filesize = 0;
				// The directory entry is added before the recursion below, so a folder is listed
				// even when it is empty.
				result[checksum.filename] = checksum;
			}
			foreach (FileInfo f in sDir.GetFiles())
			{
                if (f.Name.EndsWith("checksum.md5") || f.Name.EndsWith("filelist.txt") 
                    || f.Name.EndsWith(VERSION_FILENAME) || f.Name.EndsWith("downloads.txt"))
                {
                    continue;
                }
                if (f.Name.StartsWith("."))
                {
                    continue;
                }
				if (f.Name.EndsWith(".z"))
				{
					// 清理残余的下载文件,最后再扫描
					if (clean)
					{
						f.Delete();
					}
					continue;
				}
				// For example, localDir/ui/a.png with path "ui/" is stored under the key
				// "ui/a.png".
				using (FileStream fs = f.Open(FileMode.Open, FileAccess.Read))
				{
					//能到这步说明文件存在并且可访问
					string checksum = CMD5.CalculateMD5(fs);
					FileChecksum sumInfo = new FileChecksum();
					sumInfo.filename = path + f.Name;
					sumInfo.md5checksum = checksum;
					sumInfo.filesize = fs.Length;
					result[sumInfo.filename] = sumInfo;
					fs.Close();
				}
			}
			foreach (DirectoryInfo f in sDir.GetDirectories())
			{
                if (f.Name.StartsWith("."))
                {
                    continue;
                }
				// The child's prefix carries the full relative path, such as "ui/icons/".
				DirWalk(f, result, clean, path + f.Name + "/");
			}
		}
		catch (Exception ex)
		{
			// A scan failure is reported on the main thread and stops the check.
			is_exit = true;
			// A failure is caught at the level where it happens, so sibling folders are still
			// walked. The caller checks is_exit afterwards.
			AsyncDispatcher.Dispatcher(delegate()
			{
				error = LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_fail_scan") + ex.Message;
				errorCode = ErrorCode.ErrorUnknown;
				state = State.StateFaied;
			});
		}
	}

	// 载入下载列表
	Dictionary<string, DownloadInfo> LoadDownloadList()
	{
		// Each line is a JSON array [downloadname, md5]. Any exception, such as a missing file, a
		// malformed line or a duplicate name, ends parsing, and the entries read so far are
		// returned.
		Dictionary<string, DownloadInfo> result = new Dictionary<string, DownloadInfo>();
		try
		{
			string s = File.ReadAllText(localDir.FullName + "/downloads.txt");
			string[] lines = s.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			foreach (string line in lines)
			{
				List<object> item = MiniJSON.Json.Deserialize(line) as List<object>;
				DownloadInfo filecm = new DownloadInfo();
				filecm.filename = item[0].ToString();
				filecm.md5checksum = item[1].ToString();
				result.Add(filecm.filename, filecm);
			}
		}
		catch (Exception)
		{
			// 忽略文件不存在的异常
		}
		return result;
	}

    bool assetsOutOfDate()
    {
        // The stored lists are out of date only when the build carries an exported version but the
        // streaming assets path gave no base directory.
        if (string.IsNullOrEmpty(AssetsExporter.exportedAssetsVersion))
        {
            return false;
        }
        if (baseAssetsDir == null)
        {
            return true;
        }
        return false;
    }

    // 载入本地Filelist文件
    bool LoadLocalFileList(out Dictionary<string, FileChecksum> res)
	{
		try
		{
            // With no usable stored list the caller rescans the whole folder.
            if (assetsOutOfDate())
            {
                res = null;
                return false;
            }
			// Reads localVersion first and then the stored list. A failure at either step logs the
			// error and returns false with res null.
			string s = File.ReadAllText(localDir.FullName + "/" + VERSION_FILENAME);
            Dictionary<string, object> versionInfo = MiniJSON.Json.Deserialize(s) as Dictionary<string, object>;
            localVersion = versionInfo["Version"].ToString();
            res = ParseFileDict(File.ReadAllText(localDir.FullName + "/filelist.txt"));
            return true;
		}
		catch (Exception ex)
		{
			SafeLogger.LogWarning(ex.Message);
            res = null;
            return false;
        }
	}

    // 序列化文件MD5列表
    public static List<FileChecksum> ParseFileList(string s)
    {
        // Each line is a JSON array [filename, md5, filesize, zipsize, suffix], where the last two
        // are optional. A missing zipsize leaves 0, which means an uncompressed download.
        List<FileChecksum> result = new List<FileChecksum>();
        string[] lines = s.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        foreach (string line in lines)
        {
            List<object> item = MiniJSON.Json.Deserialize(line) as List<object>;
            FileChecksum filecm = new FileChecksum();
            filecm.filename = item[0].ToString();
            filecm.md5checksum = item[1].ToString();
            filecm.filesize = Convert.ToInt64(item[2]);
            if (item.Count > 3)
            {
                filecm.zipsize = Convert.ToInt64(item[3]);
            }
            if (item.Count > 4)
            {
                filecm.suffix = item[4].ToString();
            }
            result.Add(filecm);
        }
        return result;
    }

    // 序列化文件MD5列表
    public static Dictionary<string, FileChecksum> ParseFileDict(string s)
    {
        // Reads the same line format as ParseFileList without the suffix. Dictionary.Add throws if
        // a filename appears twice.
        Dictionary<string, FileChecksum> result = new Dictionary<string, FileChecksum>();
        string[] lines = s.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        foreach (string line in lines)
        {
            List<object> item = MiniJSON.Json.Deserialize(line) as List<object>;
            FileChecksum filecm = new FileChecksum();
            filecm.filename = item[0].ToString();
            filecm.md5checksum = item[1].ToString();
            filecm.filesize = Convert.ToInt64(item[2]);
            if (item.Count > 3)
            {
                filecm.zipsize = Convert.ToInt64(item[3]);
            }
            result.Add(filecm.filename, filecm);
        }
        return result;
    }

	// 计算资源包文件校验和，为提高安卓移植性不支持MPQ
	public void ThreadCalcChecksum()
	{
		// Clears any stop request left by an earlier run before scanning.
		is_exit = false;
        Dictionary<string, FileChecksum> fileDict = null;
		if (!localDir.Exists)
		{
			try
			{
				CreateDir(localDir);
			}
			catch (Exception e)
			{
				AsyncDispatcher.Dispatcher(delegate()
				{
					error = LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_error_mkdir") + e.Message;
					errorCode = ErrorCode.ErrorUnknown;
					state = State.StateFaied;
				});
				return;
			}
		}
        // When no stored list can be used, the bundled base list is the starting point. The scan
        // of localDir then overrides it with the files actually present.
        if (!LoadLocalFileList(out fileDict))
        {
            SafeLogger.LogWarning("全部扫描");
            if (baseAssetsDir != null)
            {
                fileDict = ParseFileDict(File.ReadAllText(Path.Combine(baseAssetsDir, "filelist.txt")));
            }
            if (fileDict == null)
            {
                // 如果是首次启动，且基础资源尚未解压，那么跳过流媒体文件夹的文件校验
                fileDict = new Dictionary<string, FileChecksum>();
            }
            // clean is false, so leftover .z files stay on disk for DownloadFile to resume.
            DirWalk(localDir, fileDict, false, string.Empty);
            if (is_exit)
            {
                return;
            }
            // Saving the scanned list lets the next start read filelist.txt instead of hashing
            // every file again.
            SaveFilelist(fileDict.Values.ToList());
        }
		// Returning to the dispatcher keeps StartCoroutine and localFileDict on the dispatching
		// thread.
		AsyncDispatcher.Dispatcher(delegate()
		{
			localFileDict = fileDict;
			StartCoroutine(ProgressCheckVersion());
		});
	}

	// 更新Filelist文件
	void SaveFilelist(List<FileChecksum> list)
	{
		// Sorted by filename, one JSON array [filename, md5, filesize] per line. The file is
		// truncated first, and zipsize and suffix are not written.
		list.Sort(delegate(FileChecksum x, FileChecksum y) 
        {
            return string.Compare(x.filename, y.filename);
		});
		FileStream fs = File.Open(localDir.FullName + "/filelist.txt", FileMode.Create, FileAccess.Write);
		foreach (FileChecksum checksum in list)
		{
			string s = string.Format("[\"{0}\",\"{1}\",{2}]\n", checksum.filename, checksum.md5checksum, checksum.filesize);
			byte[] data = Encoding.UTF8.GetBytes(s);
			fs.Write(data, 0, data.Length);
		}
		fs.Close();
	}

	// 更新Downloadlist文件
	void SaveDownloadlist(Dictionary<string, DownloadInfo> list)
	{
		// Having no pending records deletes the file instead of leaving it empty. File.Delete does
		// not throw when the file is missing.
		if (list == null || list.Count == 0)
		{
			File.Delete(localDir.FullName + "/downloads.txt");
			return;
		}
		FileStream fs = File.Open(localDir.FullName + "/downloads.txt", FileMode.Create, FileAccess.Write);
		foreach (KeyValuePair<string, DownloadInfo> kvp in list)
		{
            // Same [name, md5] line format that LoadDownloadList reads.
            string s = string.Format("[\"{0}\",\"{1}\"]\n", kvp.Key, kvp.Value.md5checksum);
			byte[] data = Encoding.UTF8.GetBytes(s);
			fs.Write(data, 0, data.Length);
		}
		fs.Close();
	}

	// 校验文件版本
	public IEnumerator ProgressCheckVersion()
	{
        Debuger.Log("本地校验码:" + localVersion);
        Debuger.Log("本地校验码:" + url);
        Debuger.Log("本地校验码:" + AssetsUpdater.VERSION_FILENAME);
		// version.json always comes from url and never from the CDN.
		using (WWW www = new WWW(GetRemoteFileUrl(url, VERSION_FILENAME)))
		{
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
                Debuger.LogError(www.error);
				// A response with no body is treated as a connection failure, and one with a body
				// as a server error.
				if (string.IsNullOrEmpty(www.text))
				{
					error = LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_net_exp");
					errorCode = ErrorCode.ErrorConnectFail;
				}
				else
				{
					error = LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_net_exp");
					errorCode = ErrorCode.ErrorServer;
				}
				state = State.StateFaied;
				yield break;
			}
            Dictionary<string, object> versionInfo = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
            if (versionInfo == null)
            {
                error = LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_net_exp");
                errorCode = ErrorCode.ErrorServer;
                state = State.StateFaied;
                yield break;
            }
            // A missing "Version" or "MinAppVersion" key throws inside the coroutine, which leaves
            // the state at StateCheckVersion.
            serverVersion = versionInfo["Version"].ToString();
            System.Version localAppVersion = VersionInfo.AppVersion();
            System.Version latestAppVersion = new System.Version(versionInfo["MinAppVersion"].ToString());
            if (versionInfo.ContainsKey("cdnUrl"))
            {
                cdnUrl = versionInfo["cdnUrl"].ToString();
            }
            else
            {
                cdnUrl = null;
            }
            // For example, a MinAppVersion of "1.2.0" with an app version of 1.1.9 compares
            // greater, so the client is reported as too old.
            if (latestAppVersion.CompareTo(localAppVersion) > 0)
            {
                error = LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_client_tooold");
                errorCode = ErrorCode.ErrorTooOld;
                state = State.StateFaied;
                yield break;
            }
            // localVersion is null when no stored version could be read, so any server version
            // differs and the full comparison runs.
            if (serverVersion == localVersion)
            {
                state = State.StateFinished;
                yield break;
            }
		}
		using (WWW www = new WWW(GetRemoteFileUrl(url, "filelist.sum")))
		{
			yield return www;
			if (www.error != null)
			{
                Debuger.LogError(www.error);
				error = LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_net_exp");
				errorCode = ErrorCode.ErrorConnectFail;
				state = State.StateFaied;
				yield break;
			}
			serverFilelist = ParseFileList(www.text);
		}
        // Loaded before CompareFileList, which subtracts bytes that can be resumed from totalSize.
        downloadList = LoadDownloadList();
		// 比较本地和服务器的文件列表，得出是否需要更新
		CompareFileList();
        // Differing version strings alone do not start an update. The lists must also differ.
        if (changedFilelist.Count == 0 && appendFilelist.Count == 0 && deletedFilelist.Count == 0)
		{
			Debug.LogWarning("The filelist is not changed");
			state = State.StateFinished;
		}
		else
		{
			state = State.StateAskUpdate;
		}
	}

	// 比较本地和服务器的Filelist
	void CompareFileList()
	{
        // For example, local {a, b, c} against server {b, c', d} gives append {d}, deleted {a}, l1
        // {b, c'} and l2 {b, c}. changed is then {c'} if its size or md5 differs. Changed entries
        // come from the server list, so they carry zipsize and suffix for downloading.
        List<FileChecksum> srcfileList = localFileDict.Values.ToList<FileChecksum>();
		Debuger.Log("比较文件列表");
		// 数组求Server差Local
		this.appendFilelist = serverFilelist.Except(srcfileList, new EqualityComparerFilename()).ToList();
		// 数组求Local差Server
		this.deletedFilelist = srcfileList.Except(serverFilelist, new EqualityComparerFilename()).ToList();
        // 按名称求交集后，取校验不一致的文件
		IEnumerable<FileChecksum> l1 = serverFilelist.Except(appendFilelist, new EqualityComparerFilename());
		IEnumerable<FileChecksum> l2 = srcfileList.Except(deletedFilelist, new EqualityComparerFilename());
		this.changedFilelist = l1.Except(l2, new EqualityComparerChecksum()).ToList();
		// 计算要下载的数据
		this.totalSize = 0;
		// totalSize adds each entry's downloadsize minus any bytes already downloaded and still
		// valid. For example, 1000 bytes with a 400-byte partial adds 600.
		foreach (FileChecksum f in appendFilelist)
		{
			this.totalSize += f.downloadsize;
            DownloadInfo info;
            if (downloadList.TryGetValue(f.downloadname, out info))
            {
                totalSize -= CheckDownloadedSize(f, info);
            }
		}
		foreach (FileChecksum f in changedFilelist)
		{
			this.totalSize += f.downloadsize;
            DownloadInfo info;
            if (downloadList.TryGetValue(f.downloadname, out info))
            {
                totalSize -= CheckDownloadedSize(f, info);
            }
		}
	}

    /// <summary>
    /// Creates missing ancestors first, from the outermost down.
    /// </summary>
    public static void CreateDir(DirectoryInfo dir)
    {
        DirectoryInfo parent = dir.Parent;
        if (!parent.Exists)
        {
            CreateDir(parent);
        }
        dir.Create();
    }

    // 获取本地文件夹内的完整路径
    string GetLocalPath(string relativePath)
    {
        // The root is normalised to end in exactly one separator, so that a sibling folder whose
        // name starts with the root's name cannot pass the prefix test.
        string root = Path.GetFullPath(localDir.FullName).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(Path.Combine(root, relativePath));
        // For example, with root "/data/assets/", "../x" resolves to "/data/x" and is rejected. An
        // absolute relativePath replaces the root in Path.Combine and is rejected too.
        if (!full.StartsWith(root, StringComparison.Ordinal))
        {
            throw new AssetsUpdaterException("Invalid path " + relativePath);
        }
        return full;
    }

    // 创建文件，级联创建文件夹
    public FileStream CreateFile(string path)
    {
        string fullPath = GetLocalPath(path);
        string d = Path.GetDirectoryName(fullPath);
        if (!Directory.Exists(d))
        {
            CreateDir(new DirectoryInfo(d));
        }
        // FileMode.Create truncates an existing file, so callers use this only when restarting a
        // download from 0.
        return new FileStream(fullPath, FileMode.Create, FileAccess.Write, FileShare.Write, 2048);
    }

	// 获取CDN资源地址
	public string GetCdnFileUrl(string path)
	{
		// Asset downloads go through cdnUrl when the server published one, and otherwise through
		// url.
		return GetRemoteFileUrl(string.IsNullOrEmpty(cdnUrl) ? url : cdnUrl, path);
	}

    // 获取资源URL
	public static string GetRemoteFileUrl(string baseurl, string path)
	{
		string[] segs = path.Split(new char[] { '/' });
		char[] charsToTrim = { '/', ' ' };
		baseurl = baseurl.Trim(charsToTrim);
		StringBuilder sb = new StringBuilder(baseurl);
		for (int i = 0; i < segs.Length; i++)
		{
			sb.Append('/');
			sb.Append(Uri.EscapeUriString(segs[i]));
		}
		return sb.ToString();
	}

	public void OnUpdateException(Exception e)
	{
		Debuger.LogError(e);
		error = e.Message;
		// errorCode is not set here, so it keeps whatever value it had before.
		state = State.StateFaied;
	}

	public void Log(string msg)
	{
		SafeLogger.Log(msg);
	}

    // 获取已下载大小
    long CheckDownloadedSize(FileChecksum filecm, DownloadInfo downloadInfo)
    {
        // Returns the byte offset at which a download can resume. It is 0 when there is no file,
        // when the file is longer than expected, when an uncompressed file is already full length,
        // or when the record's md5 differs from the current entry. A full-length .z file returns
        // downloadsize, which DownloadFile treats as finished.
        FileInfo fi = new FileInfo(GetLocalPath(filecm.downloadname));
        long startPosition = 0;
        if (fi.Exists)
        {
            startPosition = fi.Length;
            // 已下载内容大于预期
            if (startPosition > filecm.downloadsize)
            {
                startPosition = 0;
            }
            // 预期文件大小等于已下载大小，但压缩包未解压
            else if (startPosition == filecm.downloadsize && filecm.zipsize == 0)
            {
                startPosition = 0;
            }
            // 已有文件校验和不匹配
            if (downloadInfo.md5checksum != filecm.md5checksum)
            {
                startPosition = 0;
            }
        }
        return startPosition;
    }

	// 下载文件函数
	void DownloadFile(FileChecksum filecm)
	{
		lock (this)
		{
			// Published under lock(this) so that other threads can read which file is in progress.
			currentDownloadFile = filecm;
		}
		// 磁盘已下载大小
		long startPosition = 0;
		DownloadInfo downloadInfo = null;
		// 检查文件是否存在
        if (downloadList.TryGetValue(filecm.downloadname, out downloadInfo))
		{
            startPosition = CheckDownloadedSize(filecm, downloadInfo);
			// 下载完成，退出
			if (startPosition == filecm.downloadsize)
			{
				return;
			}
			// 启动时已经限制了本地文件数，下载项必须存在，除非准备过程遭到中断
			if (startPosition > filecm.downloadsize)
			{
                SafeLogger.LogError("已下载的大小超过原始大小!" + filecm.downloadname);
				startPosition = 0;
			}
		}
        FileInfo downloadFi = new FileInfo(GetLocalPath(filecm.downloadname));
		FileStream fs = null;
		// Only the bytes still missing count toward this file's progress.
		currentTotalSize = filecm.downloadsize - startPosition;
		// 计算校验文件MD5
		MD5CryptoServiceProvider md5 = null;
		// Only uncompressed downloads are hashed here. Compressed ones are checked after
		// DecompressFile unpacks them.
		if (filecm.zipsize == 0)
		{
			md5 = new MD5CryptoServiceProvider();
			md5.Initialize();
		}

		// 打开文件
		if (startPosition > 0)
		{
			// 读取剩余下载大小
            fs = new FileStream(downloadFi.FullName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 2048);
			// To resume, the bytes already on disk are fed into the MD5 first. Reading them leaves
			// the stream at the end, so new data appends after them.
			if (filecm.zipsize == 0 && md5 != null)
			{
                // 计算已下载部分的MD5！
				int readed;
				do
				{
					readed = fs.Read(io_buffer, 0, io_buffer.Length);
					if (readed > 0)
					{
						md5.TransformBlock(io_buffer, 0, readed, null, 0);
					}
				} while (readed > 0);
			}
			else
			{
				fs.Seek(0, SeekOrigin.End);
			}
		}
		else
		{
			fs = CreateFile(filecm.downloadname);
		}

		// 记录已下载内容
		if (downloadInfo == null)
		{
			// The record is saved before the request, so an interrupted download can resume on a
			// later run.
			downloadInfo = new DownloadInfo();
			downloadInfo.filename = filecm.downloadname;
			downloadInfo.md5checksum = filecm.md5checksum;
			downloadList.Add(downloadInfo.filename, downloadInfo);
		}
		else
		{
			// 更新MD5
			downloadInfo.md5checksum = filecm.md5checksum;
		}
		SaveDownloadlist(downloadList);
		// HTTP请求
        CommonNetwork.Http.WebClient http = new CommonNetwork.Http.WebClient(new Uri(GetCdnFileUrl(filecm.downloadname)));
        http.Request.OnRemoteCertificateValidation = delegate(
          object sender,
          System.Security.Cryptography.X509Certificates.X509Certificate certificate,
          System.Security.Cryptography.X509Certificates.X509Chain chain,
          System.Net.Security.SslPolicyErrors sslPolicyErrors
        ) {
            // The HTTPS connection is accepted only when certificate validation reports no errors.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        };
        Stream stream = null;
		try
		{
			if (startPosition > 0)
			{
				SafeLogger.LogWarning("断线续传文件:" + filecm.downloadname + " 期望大小" + filecm.downloadsize + " 已存在大小" + startPosition);
                // For example, a 400-byte partial sends "Range: bytes=400-".
                http.Request.Params["Range"] = "bytes=" + startPosition + "-";
			}
            stream = http.Connect();
            // A status line such as "HTTP/1.1 206 Partial Content" splits so that the code is the
            // second token.
            var statusArray = http.Response.Status.Split(' ');
            if (statusArray.Length < 2)
            {
                throw new AssetsUpdaterException(http.Response.Status);
            }
            if (statusArray[1] == "416")
            {
                // Range not satisfiable: the record is dropped so the next attempt starts from
                // byte 0. The SaveDownloadlist call after finally persists that.
                downloadList.Remove(downloadInfo.filename);
                throw new AssetsUpdaterException(http.Response.Status + ":" + startPosition);
            }
            else if(statusArray[1].StartsWith("4") || statusArray[1].StartsWith("5"))
            {
                throw new AssetsUpdaterException(http.Response.Status);
            }
			if (startPosition > 0)
			{
				string content_range;
                if (http.Response.Params.TryGetValue("Content-Range", out content_range))
				{
                    // "bytes 400-999/1000" splits into "bytes" and "400-999/1000", and then into
                    // 400, 999 and 1000. The range must start at startPosition and end at
                    // downloadsize - 1.
                    string[] tokens = content_range.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (tokens[0] != "bytes")
                    {
                        startPosition = 0;
                    }
                    else
                    {
                        tokens = tokens[1].Split("-/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        int rangeStart = int.Parse(tokens[0]);
                        int rangeEnd = int.Parse(tokens[1]);
                        if (rangeStart != startPosition || rangeEnd != filecm.downloadsize - 1)
                        {
                            startPosition = 0;
                        }
                    }
                    if (startPosition == 0)
					{
                        downloadList.Remove(downloadInfo.filename);
                        throw new AssetsUpdaterException("断点续传出错 " + downloadInfo.filename + ":" + content_range);
					}
				}
				else
				{
					// No Content-Range means the server ignored the Range header and is sending
					// the whole file, so the hash and the file both restart from zero.
					startPosition = 0;
					currentTotalSize = filecm.downloadsize;
					// 计算校验文件MD5
					if (filecm.zipsize == 0)
					{
						md5 = new MD5CryptoServiceProvider();
						md5.Initialize();
					}
					fs.Close();
					fs = CreateFile(filecm.downloadname);
				}
			}
			else
			{
				string content_length;
                // A missing Content-Length header is accepted. A present one must equal
                // downloadsize exactly.
                if (http.Response.Params.TryGetValue("Content-Length", out content_length))
				{
					// A full response whose length differs from the list entry fails the update,
					// because the result could not match the expected size.
					int length = int.Parse(content_length);
					if (length != filecm.downloadsize)
					{
						downloadList.Remove(downloadInfo.filename);
                        is_exit = true;
                        SafeLogger.LogError("Invalid Content Length " + downloadInfo.filename + ":" + length);
                        throw new AssetsUpdaterException("Invalid Content Length " + length);
					}
				}
			}
			if (stream == null)
			{
                throw new AssetsUpdaterException("Http connect failed");
			}
			// 从线上拷贝
			currentLoadedSize = 0;
			while (currentLoadedSize < currentTotalSize)
			{
				if (is_exit)
				{
					break;
				}
                // Each read asks for at most the remaining bytes and never more than the 1 MiB
                // buffer.
                int needToRead = (int)(currentTotalSize - currentLoadedSize);
				if (io_buffer.Length < needToRead)
				{
					needToRead = io_buffer.Length;
				}
				int readed = stream.Read(io_buffer, 0, needToRead);
				// 下载流结束，但大小不一致
				if (readed <= 0)
				{
					// The stream ended before all expected bytes arrived, so the update fails and
					// the partial file stays on disk.
					if (currentLoadedSize < currentTotalSize)
					{
						AsyncDispatcher.Dispatcher(delegate()
						{
							error = LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_download_break") + filecm.filename;
							errorCode = ErrorCode.ErrorServer;
							state = State.StateFaied;
						});
						is_exit = true;
					}
					break;
				}
				currentLoadedSize += readed;
				// Each read queues its own increment, capturing that read's byte count, and the
				// total is applied on the dispatching thread.
				AsyncDispatcher.Dispatcher(delegate()
				{
					loadedSize += readed;
				});
				fs.Write(io_buffer, 0, readed);
				if (md5 != null)
				{
					md5.TransformBlock(io_buffer, 0, readed, null, 0);
				}
			}
			fs.Flush();
			if (md5 != null)
			{
				// 校验完成，删除下载记录
				downloadList.Remove(downloadInfo.filename);
				md5.TransformFinalBlock(io_buffer, 0, 0);
				byte[] hash = md5.Hash;
                if (CUtils.ToHexString(hash) != filecm.md5checksum)
				{
					is_exit = true;
					AsyncDispatcher.Dispatcher(delegate()
					{
						error = LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_error_validate") + filecm.downloadname;
						errorCode = ErrorCode.ErrorVerify;
						state = State.StateFaied;
					});
				}
			}
		}
        catch (AssetsUpdaterException ex)
        {
            Log(ex.ToString());
            AsyncDispatcher.Dispatcher(delegate() {
                // The exception message is added to the user-facing error text.
                BuglyAgent.ReportException(ex, filecm.downloadname);
                error = LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_error_download") + string.Format("{0}:({1})", filecm.downloadname, ex.Message);
                errorCode = ErrorCode.ErrorUnknown;
                state = State.StateFaied;
            });
            is_exit = true;
        }
		catch (Exception e)
		{
			Log(e.ToString());
			AsyncDispatcher.Dispatcher(delegate()
			{
				BuglyAgent.ReportException(e, filecm.downloadname);
				error = LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_error_download") + filecm.downloadname;
				errorCode = ErrorCode.ErrorUnknown;
				state = State.StateFaied;
			});
			is_exit = true;
		}
		finally
		{
			// Runs on success and on failure, so the file, the stream and the client are released
			// before the records are saved.
			fs.Close();
			if (stream != null)
			{
				stream.Close();
				stream.Dispose();
			}
			http.Dispose();
		}
		// 写下载记录
		SaveDownloadlist(downloadList);
	}

	/// <summary>
	/// 获取文本形式尺寸
	/// </summary>
	/// <param name="size"></param>
	/// <returns></returns>
	public static string FileSizeText(long size)
	{
        // Divides by 1024 while the value is above 1024. For example, 1536 gives "1.5KB", while
        // exactly 1024 stays "1024B".
        string[] units = { "B", "KB", "MB", "GB", "TB" };
		int levels = 0;
		double dSize = size;
        while (dSize > 1024.0)
		{
			dSize /= 1024;
			levels++;
		}
		return string.Format("{0:0.##}{1}", dSize, units[levels]);
	}

	public void ThreadUpdate()
	{
		is_exit = false;
		// 删除Filelist文件
		File.Delete(localDir.FullName + "/filelist.txt");
        File.Delete(localDir.FullName + "/" + VERSION_FILENAME);
		// 删除文件
		foreach (FileChecksum filecm in deletedFilelist)
		{
			// Files are deleted in this pass and directories in the next. An entry ending in "/"
			// is a directory.
			if (!filecm.filename.EndsWith("/"))
			{
				Log("删除文件: " + filecm.filename);
				try
				{
					string file_path = GetLocalPath(filecm.filename);
					if (File.Exists(file_path))
					{
						File.Delete(file_path);
					}
				}
				catch (Exception e)
				{
					is_exit = true;
					AsyncDispatcher.Dispatcher(delegate()
					{
						OnUpdateException(e);
					});
					break;
				}
			}
		}
		// 删除目录
		for (int i = deletedFilelist.Count - 1; i >= 0; i--)
		{
			FileChecksum filecm = deletedFilelist[i];
			if (filecm.filename.EndsWith("/"))
			{
				Log("删除目录: " + filecm.filename);
				try
				{
					// The trailing "/" is dropped, and the directory is deleted with everything in
					// it.
					DirectoryInfo dir = new DirectoryInfo(GetLocalPath(filecm.filename.Substring(0, filecm.filename.Length - 1)));
					if (dir.Exists)
					{
						dir.Delete(true);
					}
				}
				catch (Exception e)
				{
					is_exit = true;
					AsyncDispatcher.Dispatcher(delegate()
					{
						OnUpdateException(e);
					});
					break;
				}
			}
		}
		// 新建目录
		foreach (FileChecksum filecm in appendFilelist)
		{
			if (filecm.filename.EndsWith("/"))
			{
				Log("新增目录: " + filecm.filename);
				try
				{
					// New directories are created before any download so files have somewhere to
					// go.
					Directory.CreateDirectory(GetLocalPath(filecm.filename.Substring(0, filecm.filename.Length - 1)));
				}
				catch (Exception e)
				{
					is_exit = true;
					AsyncDispatcher.Dispatcher(delegate()
					{
						OnUpdateException(e);
					});
					break;
				}
			}
		}
		// 更新文件
		foreach (FileChecksum filecm in appendFilelist)
		{
			if (is_exit)
			{
				break;
			}
			if (!filecm.filename.EndsWith("/"))
			{
				Log("新增文件: " + filecm.filename);
				try
				{
					// DownloadFile reports most failures itself by setting is_exit, which this
					// loop checks before the next file.
					DownloadFile(filecm);
				}
				catch (Exception e)
				{
					is_exit = true;
					AsyncDispatcher.Dispatcher(delegate()
					{
						OnUpdateException(e);
					});
					break;
				}
			}
		}
		foreach (FileChecksum filecm in changedFilelist)
		{
			if (is_exit)
			{
				break;
			}
			Log("修改文件: " + filecm.filename);
			try
			{
				DownloadFile(filecm);
			}
			catch (Exception e)
			{
				is_exit = true;
				AsyncDispatcher.Dispatcher(delegate()
				{
					OnUpdateException(e);
				});
				break;
			}
		}
		// After any failure the flow stops here. Decompression starts only when every download
		// succeeded.
		if (is_exit)
		{
			return;
		}
		AsyncDispatcher.Dispatcher(delegate()
		{
			// 更新成功，继续解压包
			StartDecompress();
		});
	}

	public void StartDecompress()
	{
		// 统计解压项和解压大小
		totalSize = 0;
		loadedSize = 0;
		foreach (FileChecksum f in appendFilelist)
		{
			if (f.zipsize > 0)
			{
				totalSize += f.filesize;
			}
		}
		foreach (FileChecksum f in changedFilelist)
		{
			if (f.zipsize > 0)
			{
				totalSize += f.filesize;
			}
		}
        state = State.StateDecompress;
		// Space is checked against those unpacked sizes before any file is written.
		if (totalSize > GetAvailableStorageSpace())
		{
			AsyncDispatcher.Dispatcher(delegate()
			{
				error = string.Format(LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_space_notenough"), FileSizeText(totalSize));
				errorCode = ErrorCode.ErrorNotEnoughStorage;
				state = State.StateFaied;
			});
			return;
		}
		workThread = new Thread(ThreadDecompress);
		workThread.IsBackground = true;
		workThread.Start();
	}

	// 解压文件并验证
	void DecompressFile(FileChecksum filecm)
	{
		// The download record is dropped up front because the .z file is consumed here whatever
		// the outcome.
		string zipPath = GetLocalPath(filecm.downloadname);
		string filePath = GetLocalPath(filecm.filename);
		downloadList.Remove(filecm.downloadname);
		// 计算校验文件MD5
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		md5.Initialize();
		currentLoadedSize = 0;
		currentTotalSize = filecm.filesize;
        using (FileStream zipFs = new FileStream(zipPath, FileMode.Open, FileAccess.Read))
        {
            FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            try
            {
                ICSharpCode.SharpZipLib.GZip.GZipInputStream gs = new ICSharpCode.SharpZipLib.GZip.GZipInputStream(zipFs);
                int readed;
                while ((readed = gs.Read(io_buffer, 0, io_buffer.Length)) > 0)
                {
                    fs.Write(io_buffer, 0, readed);
                    loadedSize += readed;
                    md5.TransformBlock(io_buffer, 0, readed, null, 0);
                    currentLoadedSize += readed;
                    // 对超出部分忽略
                    if (currentLoadedSize >= currentTotalSize)
                    {
                        break;
                    }
                }
                gs.Close();
                zipFs.Close();
                // The .z file is deleted as soon as it is unpacked, before the MD5 is compared.
                File.Delete(zipPath);
                fs.Close();
                fs.Dispose();
                md5.TransformFinalBlock(io_buffer, 0, 0);
                // 校验文件MD5
                if (CommonLang.CUtils.ToHexString(md5.Hash) != filecm.md5checksum)
                {
                    is_exit = true;
                    AsyncDispatcher.Dispatcher(delegate()
                    {
                        error = LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_error_validate");
                        errorCode = ErrorCode.ErrorVerify;
                        state = State.StateFaied;
                    });
                }
            }
            catch (Exception e)
            {
                // On an error both the archive and the partial output are deleted, so a later run
                // downloads the file again.
                zipFs.Close();
                fs.Close();
                fs.Dispose();
                File.Delete(zipPath);
                File.Delete(filePath);
                is_exit = true;
                AsyncDispatcher.Dispatcher(delegate()
                {
                    error = string.Format(LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_error_unzip"), filecm.downloadname, e.Message);
                    errorCode = ErrorCode.ErrorDecompress;
                    state = State.StateFaied;
                });
            }
        }
	}

	// 解压包校验
	private void ThreadDecompress()
	{
		// Clears the stop flag, then unpacks compressed added entries, skipping directories, and
		// then compressed changed entries.
		is_exit = false;
		foreach (FileChecksum filecm in appendFilelist)
		{
			if (is_exit)
			{
				break;
			}
			if (filecm.filename.EndsWith("/"))
			{
				continue;
			}
			if (filecm.zipsize > 0)
			{
				try
				{
					DecompressFile(filecm);
				}
				catch (Exception e)
				{
					is_exit = true;
					AsyncDispatcher.Dispatcher(delegate()
					{
						OnUpdateException(e);
					});
					break;
				}
			}
		}
		foreach (FileChecksum filecm in changedFilelist)
		{
			if (is_exit)
			{
				break;
			}
			if (filecm.zipsize > 0)
			{
				try
				{
					DecompressFile(filecm);
				}
				catch (Exception e)
				{
					is_exit = true;
					AsyncDispatcher.Dispatcher(delegate()
					{
						OnUpdateException(e);
					});
					break;
				}
			}
		}
		// Persists the records removed by DecompressFile, whether the loop finished or stopped
		// early.
		SaveDownloadlist(downloadList);
		if (is_exit)
		{
			return;
		}
		AsyncDispatcher.Dispatcher(delegate()
		{
			// 解压成功，继续验证包
			totalSize = 0;
			loadedSize = 0;
			foreach (FileChecksum f in appendFilelist)
			{
				totalSize += f.filesize;
			}
			foreach (FileChecksum f in changedFilelist)
			{
				totalSize += f.filesize;
			}
			state = State.StateVerify;
			// Verification runs inside WrapThread, so an unexpected exception is reported through
			// OnUpdateException.
			workThread = new Thread(WrapThread(ThreadVerify));
			workThread.IsBackground = true;
			workThread.Start();
		});
	}

	private bool VerifyFile(FileChecksum filecm)
	{
		// 使用最低失败原则，至少保证文件能完整打开
		try
		{
			// Any failure to open or hash the file counts as a mismatch. Progress advances only
			// when hashing completes.
			using (FileStream fs = File.Open(GetLocalPath(filecm.filename), FileMode.Open, FileAccess.Read))
			{
				string checksum = CMD5.CalculateMD5(fs);
                // 更新进度
                loadedSize += filecm.filesize;
                return checksum == filecm.md5checksum;
			}
		}
		catch 
		{
            return false;
		}
	}

	// 最终校验文件包
	private void ThreadVerify()
	{
		is_exit = false;
		// 校验全部新增和修改的文件，失败则不写版本号
		foreach (FileChecksum filecm in appendFilelist.Concat(changedFilelist))
		{
			// Directory entries are not checked. The first bad file fails the update before
			// version.json is written.
			if (!filecm.filename.EndsWith("/") && !VerifyFile(filecm))
			{
				AsyncDispatcher.Dispatcher(delegate()
				{
					error = LangManager.GetMsg(LangMsgType.INTERNAL, "assetsupdater_error_validate") + filecm.filename;
					errorCode = ErrorCode.ErrorVerify;
					state = State.StateFaied;
				});
				return;
			}
		}
		// 更新版本号
		FileStream fs = File.Open(localDir.FullName + "/" + VERSION_FILENAME, FileMode.Create, FileAccess.Write);
        // Doubled braces are literal, so this writes {"Version": "<serverVersion>"}.
        string s = string.Format("{{\"Version\": \"{0}\"}}", serverVersion);
        byte[] data = System.Text.Encoding.UTF8.GetBytes(s);
		fs.Write(data, 0, data.Length);
		fs.Close();
		localVersion = serverVersion;
		// 更新Filelist文件
		SaveFilelist(serverFilelist);
		AsyncDispatcher.Dispatcher(delegate()
		{
			// 更新成功
			state = State.StateFinished;
		});
	}

	ThreadStart WrapThread(ThreadStart threadFunc)
	{
		// Any exception escaping threadFunc is passed to OnUpdateException on the dispatcher.
		return delegate()
		{
			try
			{
				threadFunc();
			}
			catch (Exception e)
			{
				AsyncDispatcher.Dispatcher(delegate()
				{
					OnUpdateException(e);
				});
			}
		};
	}

	/// <summary>
	/// 获取可用的外部存储空间
	/// </summary>
	/// <returns>返回可用的外部存储空间(单位:字节)</returns>
	public static long GetAvailableStorageSpace()
	{
		// Calls a Java helper's static method through Unity's AndroidJavaClass to get free
		// external storage in bytes. StartUpdate and StartDecompress compare their totals against
		// this value.
		using (AndroidJavaClass jc = new AndroidJavaClass("com.lormevel.xsanguo.XSanguoUtils"))
		{
			return jc.CallStatic<long>("getAvailableExternalMemorySize");
		}
	}

	#endregion
}
