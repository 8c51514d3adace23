using UnityEngine;

public class RCCCreateAudioSource : MonoBehaviour {

    /// <summary>
    /// Creates a GameObject named audioName under go with an AudioSource set up from the other arguments.
    /// </summary>
    public static AudioSource NewAudioSource(GameObject go, string audioName, float minDistance, float maxDistance, float volume, AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished) {

        GameObject audioSourceObject = new GameObject(audioName);
        audioSourceObject.transform.parent = go.transform;

        AudioSource source = audioSourceObject.AddComponent<AudioSource>();
        source.minDistance = minDistance;
        source.maxDistance = maxDistance;
        source.volume = volume;
        source.clip = audioClip;
        source.loop = loop;

        if (playNow)
            source.Play();

        if (destroyAfterFinished)
            Destroy(audioSourceObject, audioClip.length);

        return source;

    }

}
