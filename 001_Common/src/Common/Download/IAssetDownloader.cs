/*
 * Contract for downloading an asset of a chosen type from a Uri or from a file or URL string, as
 * an RSG promise.
 */
using System;
using RSG;

namespace Common.Download
{
    public interface IAssetDownloader<TAssetType>
    {
        IPromise<TAssetType> Download(Uri uri);

        IPromise<TAssetType> Download(String fileOrUrl);
    }
}
