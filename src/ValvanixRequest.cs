/*
 * Turns a coroutine-based audio download into an awaitable call: GetAudioAsync clones Instance,
 * starts the download coroutine on the clone, polls its _Done flag every 200 ms on a pool thread,
 * then returns the clip and destroys the clone. A failed request returns null.
 */
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;

public class ValvanixRequest : MonoBehaviour
{

    public static ValvanixRequest Instance;
    private AudioClip _Audio;
    private bool _Done;

    public static async Task<AudioClip> GetAudioAsync(string url, AudioType audioType)
    {
        // Each call works on its own clone, so concurrent downloads keep separate _Audio and _Done
        // fields; Instance must already have been set by Start.
        ValvanixRequest request = Instantiate(Instance);
        
        request.RequestAudioClip(url, audioType);
        await Task.Run(() =>
        {
            while (!request._Done)
            {
                Task.Delay(200).Wait();
            }
        });
        AudioClip clip = request._Audio;
        Destroy(request.gameObject);

        return clip;

    }

    public void Start()
    {
        // Clones created by GetAudioAsync also run Start, and this check keeps Instance pointing
        // at the first one.
        if (Instance != null)
        {
            return;
        }
        Instance = this;

    }
    public void RequestAudioClip(string url, AudioType audioType)
    {
        StartCoroutine(RequestAudio(url, audioType));

    }
    IEnumerator RequestAudio(string url, AudioType audioType)
    {
        using (var request = UnityWebRequestMultimedia.GetAudioClip(url, audioType))
        {
            yield return request.SendWebRequest();
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error);

            }
            else
            {
                _Audio = DownloadHandlerAudioClip.GetContent(request);
            }
            // A failed download ends the wait too, with no clip.
            _Done = true;
        }
    }
}
