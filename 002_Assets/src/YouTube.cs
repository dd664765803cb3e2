/*
 * Coroutine that asks YouTube's video info endpoint about an id, parses the form-encoded reply,
 * and plays the first stream whose itag is "18" full screen on the device; if the reply has no
 * stream map or no such stream, it ends without playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class YouTube
{
    public static IEnumerator DoPlayVideo(string videoId)
    {
        var infoUrl = string.Format("https://www.youtube.com/get_video_info?&video_id={0}", videoId);

        var www = new WWW(infoUrl);
        // Yielding the WWW suspends the coroutine until the download finishes.
        yield return www;

        var response = ParseMap(www.text, '&', '=');

        if(response.ContainsKey("url_encoded_fmt_stream_map"))
        {
            // The stream map is a comma-separated list of entries, each itself an
            // ampersand-separated set of pairs.
            var streamList = response["url_encoded_fmt_stream_map"].Split(',');
            foreach (var stream in streamList)
            {
                var streamMap = ParseMap(stream, '&', '=');

                if (streamMap.ContainsKey("itag") && streamMap["itag"] == "18")
                {
                    Handheld.PlayFullScreenMovie(streamMap["url"], Color.black);
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        // On iPhone the coroutine waits half a second before ending.
                        yield return new WaitForSeconds(0.5f);
                    }
                    yield break;
                }
            }
        }
    }

    private static Dictionary<string, string> ParseMap(string input, char lineSeparator, char kvSeparator)
    {
        var map = new Dictionary<string, string>();
        var lines = input.Split(lineSeparator);

        foreach (var line in lines)
        {
            // Each pair splits at the first separator only, so values may contain '='. A segment
            // without one, such as an empty one or an error body, is skipped.
            var kvIndex = line.IndexOf(kvSeparator);
            if (kvIndex < 0)
                continue;
            map.Add(line.Substring(0, kvIndex), WWW.UnEscapeURL(line.Substring(kvIndex + 1)));
        }

        return map;
    }
}
