/*
 * Contract for fetching a URL, given as a string or a Uri, into a promised DownloadResult, with
 * signalOnError defaulting to true.
 */
using RSG;
using System;

namespace Common.Download
{
    public interface IFileDownloader
    {
        IPromise<DownloadResult> Fetch(String url, bool signalOnError = true);
        IPromise<DownloadResult> Fetch(Uri url, bool signalOnError = true);
    }
}
