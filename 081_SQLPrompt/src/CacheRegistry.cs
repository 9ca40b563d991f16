using System;
using System.Collections;
using System.IO;

/// <summary>
/// The schema caches by connection string. Each cache registered is saved, with the others, to the
/// user's cache file through the DPAPI serializer; StartWatching loads that file and loads it
/// again whenever it changes, so the caches built by one run serve the next.
/// </summary>
internal class CacheRegistry
{
	internal static string CachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SQLPrompt" + Path.DirectorySeparatorChar + "SchemaCache.dat");
	private static CacheRegistry instance = new CacheRegistry();
	private Hashtable caches = new Hashtable();
	private FileSystemWatcher watcher;
	private Logger log = Logger.GetInstance();

	public static CacheRegistry GetInstance()
	{
		return instance;
	}

	public SchemaCache GetCachebyDataSource(string connectionString)
	{
		lock (this)
		{
			return caches[connectionString] as SchemaCache;
		}
	}

	public void AddCache(string connectionString, SchemaCache cache)
	{
		lock (this)
		{
			caches[connectionString] = cache;
			Directory.CreateDirectory(Path.GetDirectoryName(CachePath));
			File.WriteAllBytes(CachePath, DpapiSerializer.Protect(caches));
		}
		log.Write("Saved the schema cache for {0} to {1}", connectionString, CachePath);
	}

	public void StartWatching()
	{
		LoadCaches();
		Directory.CreateDirectory(Path.GetDirectoryName(CachePath));
		watcher = new FileSystemWatcher(Path.GetDirectoryName(CachePath), Path.GetFileName(CachePath));
		watcher.Changed += new FileSystemEventHandler(this.OnCacheFileChanged);
		watcher.EnableRaisingEvents = true;
	}

	private void OnCacheFileChanged(object sender, FileSystemEventArgs e)
	{
		LoadCaches();
	}

	/// <summary>
	/// A cache file that can't be read or decrypted is logged and leaves the caches held as they are.
	/// The file is read under the same lock as AddCache writes it, so the watcher's reload never
	/// holds it open while a loader saves.
	/// </summary>
	private void LoadCaches()
	{
		if (!File.Exists(CachePath))
			return;
		try
		{
			Hashtable loaded;
			lock (this)
			{
				loaded = (Hashtable)DpapiSerializer.Unprotect(File.ReadAllBytes(CachePath));
				caches = loaded;
			}
			log.Write("Loaded {0} schema caches from {1}", loaded.Count, CachePath);
		}
		catch (Exception e)
		{
			log.Write("Could not load the schema cache {0}: {1}", CachePath, e.Message);
		}
	}
}
