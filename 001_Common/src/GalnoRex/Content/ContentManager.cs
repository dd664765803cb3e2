/*
 * Keeps per-language JSON content files in a "content" folder under the persistent data path in
 * step with the backend's content host. Each fetch first downloads a small sync file, stores it
 * locally and compares its last_updated with the previous local stamp. Equal stamps, or a remote
 * stamp that could not be read, load the cached file; otherwise the content file is downloaded and
 * written over the cached copy. Registered syncables receive this manager and pull their data
 * through GetContentData or GetSingleContentItem. SyncEarlyContent first copies bundled
 * PreCacheContent text assets into the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Content;
using Common.Download;
using Common.Json;
using GalnoRex.Database.VO;
using RSG;
using UnityEngine;
using Zenject;

namespace GalnoRex.Content
{
    public sealed class ContentManager : IDisposable
    {
        [Inject]
        public ContentManager(BackendService backendService, IFileDownloader fileDownloader, IJsonDeserializer jsonDeserializer, ICurrentLanguage languagePreference)
        {
            _backendService = backendService;
            _fileDownloader = fileDownloader;
            _jsonDeserializer = jsonDeserializer;
            _languagePreference = languagePreference;
            _registeredSyncables = new List<IContentSyncable>(8);
            _earlySyncables = new List<IContentSyncable>(2);
        }

        public void Dispose()
        {
        }

        public IPromise SyncAllContent()
        {
            // Select is lazy, so each syncable's SyncContent call runs when Promise.All enumerates
            // the sequence.
            var syncContentPromises = _registeredSyncables.Select(syncable => syncable.SyncContent(this));
            var promise = Promise.All(syncContentPromises);

            return LogAndResolve(promise);
        }

        public IPromise SyncEarlyContent()
        {
            // The sequence is only enumerated inside the ThenAll callback, so early syncables
            // start after the pre-cache copy has finished.
            var syncPromises = _earlySyncables.Select(syncable => syncable.SyncContent(this));

            var promise = PreCacheContentItems()
                .ThenAll(() => syncPromises);

            return LogAndResolve(promise);
        }

        /// <summary>
        /// Logs a failure and resolves all the same.
        /// </summary>
        private static IPromise LogAndResolve(IPromise promise)
        {
            // The returned promise resolves whether the inner one resolves or rejects, so a chain
            // built on SyncAllContent or SyncEarlyContent keeps going after a content failure.
            var resolved = new Promise();
            promise.Done(resolved.Resolve, ex =>
            {
                Debug.LogException(ex);
                resolved.Resolve();
            });
            return resolved;
        }

        public IPromise<T> GetSingleContentItem<T>(ContentType contentType, string languageCodeOverride = null)
        {
            // Every call goes through SyncContent, so the remote sync file is checked each time;
            // this method reads one object and GetContentData reads a list.
            return SyncContent(contentType, languageCodeOverride).Then(json => _jsonDeserializer.Deserialize<T>(json));
        }

        public IPromise<List<T>> GetContentData<T>(ContentType contentType, string languageCodeOverride = null)
        {
            return SyncContent(contentType, languageCodeOverride)
                .Then(json => _jsonDeserializer.Deserialize<List<T>>(json));
        }

        public void RegisterEarlySyncable(IContentSyncable contentSyncable)
        {
            // Early syncables also go into the full list, so SyncAllContent syncs them a second
            // time.
            _earlySyncables.Add(contentSyncable);
            RegisterContentSyncable(contentSyncable);
        }

        public void RegisterContentSyncable(IContentSyncable contentSyncable)
        {
            _registeredSyncables.Add(contentSyncable);
        }

        public void UnregisterContentSyncable(IContentSyncable contentSyncable)
        {
            _earlySyncables.Remove(contentSyncable);
            _registeredSyncables.Remove(contentSyncable);
        }

        private IPromise PreCacheContentItems()
        {
            // The as cast turns any loaded asset that is not a TextAsset into null, which the loop
            // skips.
            var contentAssets = Resources.LoadAll("PreCacheContent", typeof(TextAsset)).Select(o => o as TextAsset);

            foreach (var contentAsset in contentAssets)
            {
                if (contentAsset == null)
                    continue;

                var path = Path.Combine(GetContentPath(), contentAsset.name);

                // Files that already exist are left alone, so a copy downloaded earlier is never
                // replaced by the bundled one.
                if (!File.Exists(path))
                {
                    File.WriteAllText(path, contentAsset.text);
                }
            }

            return Promise.Resolved();
        }

        private IPromise<string> SyncContent(ContentType contentType, string languageCodeOverride = null)
        {
            // The local stamp must be read before GetRemoteTimestamp overwrites the sync file with
            // the remote one; read afterwards, the two stamps would always match.
            int localTimestamp = GetLocalTimestamp(contentType, languageCodeOverride);

            return GetRemoteTimestamp(contentType, languageCodeOverride)
                .Then(timestamp => LoadContent(contentType, ShouldUseLocalContent(localTimestamp, timestamp), languageCodeOverride))
                .Catch(ex => Debug.LogFormat("[CONTENTMANAGER]\t Unable to download {0}", contentType));
        }

        private IPromise<string> LoadContent(ContentType contentType, bool useLocal, string languageCodeOverride = null)
        {
            var path = Path.Combine(GetContentPath(), GetContentFileName(contentType, languageCodeOverride));

            // Local content is used only if the file exists and is non-empty; otherwise the method
            // downloads even when the stamps match.
            if (useLocal && File.Exists(path) && (new FileInfo(path)).Length > 0)
            {
                try
                {
                    var json = File.ReadAllText(path);
                    return Promise<string>.Resolved(json);
                }
                catch (IOException ex)
                {
                    Debug.LogException(ex);
                    return Promise<string>.Rejected(ex);
                }
            }
            else
            {
                return GetContentFileUrl(contentType, languageCodeOverride).Then((url) => _fileDownloader.Fetch(url, true))
                    .Then(www =>
                    {
                        // The file is written first and the text is then returned; write errors
                        // are logged inside WriteContentJson and the downloaded text is still
                        // returned.
                        WriteContentJson(contentType, www.Text, languageCodeOverride);
                        return www.Text;
                    })
                    .Catch(ex =>
                    {
                        Debug.LogErrorFormat("Error while downloading content {0}: {1}", contentType, ex);
                        // The sync file was already stored with the remote time, so it is dropped
                        // and the next sync downloads the content again.
                        File.Delete(Path.Combine(GetContentPath(), GetSyncFileName(contentType, languageCodeOverride)));
                    });
            }
        }

        private void WriteContentJson(ContentType contentType, string json, string languageCodeOverride = null)
        {
            try
            {
                File.WriteAllText(Path.Combine(GetContentPath(), GetContentFileName(contentType, languageCodeOverride)),
                    json);
            }
            catch (IOException ex)
            {
                Debug.LogException(ex);
            }
        }

        private int GetLocalTimestamp(ContentType contentType, string languageCodeOverride = null)
        {
            var path = Path.Combine(GetContentPath(), GetSyncFileName(contentType, languageCodeOverride));

            if (File.Exists(path))
            {
                try
                {
                    SyncVO syncvo = JsonUtility.FromJson<SyncVO>(File.ReadAllText(path));
                    return syncvo.last_updated;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            // -1 means no usable local stamp: the sync file is missing or could not be read or
            // parsed.
            return -1;
        }

        private IPromise<int> GetRemoteTimestamp(ContentType contentType, string languageCodeOverride = null)
        {
            Promise<int> promise = new Promise<int>();

            // The remote sync text is stored as the local sync file. A parse failure leaves the
            // result at -1, and a write failure after a good parse still yields the remote stamp.
            GetSyncFileUrl(contentType, languageCodeOverride)
                .Then(path => _fileDownloader.Fetch(path, false))
                .Catch(ex => promise.Resolve(-1))
                .Done(www =>
                {
                    int timestamp = -1;
                    try
                    {
                        timestamp = (JsonUtility.FromJson<SyncVO>(www.Text)).last_updated;
                        var contentPath = Path.Combine(GetContentPath(), GetSyncFileName(contentType, languageCodeOverride));
                        File.WriteAllText(contentPath, www.Text);
                    }
                    catch (Exception e)
                    {
                        Debug.LogErrorFormat("Error when parsing sync vo {0}: {1}", contentType, e);
                    }

                    promise.Resolve(timestamp);
                });

            return promise;
        }

        private bool ShouldUseLocalContent(int localTimestamp, int remoteTimestamp)
        {
            // Local 5 and remote 5 load from disk; remote -1 loads from disk whatever the local
            // stamp is; local -1 and remote 7 download.
            return remoteTimestamp == localTimestamp || remoteTimestamp < 0;
        }

        private string GetContentPath()
        {
            string path = Path.Combine(Application.persistentDataPath, "content");
            // The folder is created on demand, so each caller can write into it without checking.
            if (!Directory.Exists(path)) { Directory.CreateDirectory(path); }

            return path;
        }

        private IPromise<string> GetSyncFileUrl(ContentType contentType, string languageCodeOverride = null)
        {
            // The sync URL is base_url_content followed by the same name used for the local sync
            // file.
            return _backendService.GetBackendConfig().Then(cfg => cfg.Urls.base_url_content + GetSyncFileName(contentType, languageCodeOverride));
        }

        private IPromise<string> GetContentFileUrl(ContentType contentType, string languageCodeOverride = null)
        {
            return _backendService.GetBackendConfig().Then(cfg => cfg.Urls.base_url_content + GetContentFileName(contentType, languageCodeOverride));
        }

        private string GetSyncFileName(ContentType contentType, string languageCodeOverride = null)
        {
            // An override is used whenever it is non-null; an empty override gives the name
            // without a language.
            var currentLanguage = languageCodeOverride ?? _languagePreference.CurrentLanguageCodeOrEmpty;

            // With language "en" the name is "<type>_en_sync"; with no language it is
            // "<type>_sync".
            string format = string.IsNullOrEmpty(currentLanguage) ? "{0}_sync" : "{0}_{1}_sync";
            return string.Format(format, contentType, currentLanguage);
        }

        private string GetContentFileName(ContentType contentType, string languageCodeOverride = null)
        {
            var currentLanguage = languageCodeOverride ?? _languagePreference.CurrentLanguageCodeOrEmpty;

            string format = string.IsNullOrEmpty(currentLanguage) ? "{0}" : "{0}_{1}";
            return string.Format(format, contentType, currentLanguage);
        }

        // For iOS AOT compiler to create code necessary at runtime
        public static void _CompilerHint()
        {
            var p1 = new Promise<int>();
            p1.Then(i => i.ToString("000"));
        }

        private readonly BackendService _backendService;
        private readonly IFileDownloader _fileDownloader;
        private readonly List<IContentSyncable> _registeredSyncables;
        private readonly List<IContentSyncable> _earlySyncables;
        private readonly IJsonDeserializer _jsonDeserializer;
        private readonly ICurrentLanguage _languagePreference;
    }

    /// <summary>
    /// Compares and hashes ContentType values by their integer value.
    /// </summary>
    public struct ContentTypeComparer : IEqualityComparer<ContentType>
    {
        public bool Equals(ContentType x, ContentType y)
        {
            return ((int)x).Equals((int)y);
        }

        public int GetHashCode(ContentType obj)
        {
            return (int)obj;
        }
    }
}
