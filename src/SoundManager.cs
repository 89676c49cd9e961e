/*
 * Plays game sounds through three child AudioSources: one for weapon sounds, one for footsteps and
 * one for one-shot effects. Each source is created on first use, and its getter reapplies a shared
 * static volume on every access, so SetVolume_Sound takes effect the next time a source is used.
 * Clips are loaded by name from the Resources folder Sound/ and cached. SoundInfo holds clip
 * names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundInfo
{
    public const string L_huanjing = "L_huanjing";
    public const string L_jiqiang = "L_jiqiang";
    public const string S_shouqiang = "S_shouqiang";
    public const string L_step = "L_step";
    public const string breath1 = "breath1";
    public const string breath2 = "breath2";
    public const string breath_slow1 = "breath_slow1";
    public const string breath_slow2 = "breath_slow2";
    public const string byHit = "byHit";
    public const string died = "died";
    public const string getBox = "getBox";
    public const string showtime = "showtime";
    public const string killAll = "killAll";
    public const string Dog = "Dog";
    public const string GetAmmo = "GetAmmo";
    public const string Reload = "Reload";
}
public class SoundManager : Singleton<SoundManager>
{

    AudioSource _asource;
    AudioSource _asource_step;
    AudioSource _asource_OneShot;

    /// <summary>
    /// Keyed by clip name; a missing clip is cached as null, so it is not looked up again.
    /// </summary>
    Dictionary<string, AudioClip> clipDic = new Dictionary<string, AudioClip> { };


    /// <summary>
    /// Static, so the volumes are shared by all instances and outlive any one of them.
    /// </summary>
    static float Asource_volume = 1f;
    static float Asource_step_volume = 1f;
    static float Asource_OneShot_volume = 1f;
    AudioSource Asource
    {
        get
        {
            if (_asource == null)
            {
                _asource = GetAudioSource("_asource");
            }
            _asource.volume = Asource_volume;
            return _asource;
        }
    }
    AudioSource Asource_step
    {
        get
        {
            if (_asource_step == null)
            {
                _asource_step = GetAudioSource("_asource_step");
            }
            _asource_step.volume = Asource_step_volume;
            return _asource_step;
        }
    }
    AudioSource Asource_OneShot
    {
        get
        {
            if (_asource_OneShot == null)
            {
                _asource_OneShot = GetAudioSource("_asource_OneShot");
            }
            _asource_OneShot.volume = Asource_OneShot_volume;
            return _asource_OneShot;
        }
    }

    /// <summary>
    /// Each source lives on its own child GameObject, so destroying the manager removes them too.
    /// </summary>
    AudioSource GetAudioSource(string name)
    {
        GameObject ob = new GameObject(name);
        ob.transform.SetParent(transform);
        return ob.AddComponent<AudioSource>();
    }
    public void SetVolume_Music(float v)
    {
    }
    public void SetVolume_Sound(float v)
    {
        Asource_volume = v;
        Asource_step_volume = v;
        Asource_OneShot_volume = v;
    }

    public void PlayStep()
    {
        // Returning while playing keeps repeated calls from restarting the loop.
        if (Asource_step.isPlaying)
            return;
        Asource_step.clip = LoadClip(SoundInfo.L_step);
        Asource_step.loop = true;
        Asource_step.Play();
    }
    public void StopStep()
    {
        if (!Asource_step.isPlaying)
            return;
        Asource_step.Stop();
    }
    AudioClip LoadClip(string name)
    {
        if (!clipDic.ContainsKey(name))
        {
            clipDic[name] = Resources.Load<AudioClip>("Sound/" + name);
        }
        return clipDic[name];
    }

    public void PlayLoopWeap(string name)
    {
        // Any current clip is cut off before the new one starts.
        if (Asource.isPlaying)
            Asource.Stop();
        Asource.clip = LoadClip(name);
        Asource.Play();
    }

    public void StopLoopWeap()
    {
        Asource.Stop();
    }

    public void PlayOneShoot(string name)
    {
        // PlayOneShot lets several effects overlap on this one source.
        Asource_OneShot.PlayOneShot(LoadClip(name));
    }

    public void PlayZ()
    {
        // Random.Range with ints excludes the upper bound, so this picks z1 to z4.
        PlayOneShoot("z" + UnityEngine.Random.Range(1, 5));
    }

    public void PlayBreath(bool isSlow)
    {
        if (isSlow)
        {
            PlayOneShoot(SoundInfo.breath_slow1);
            return;
        }
        PlayOneShoot(SoundInfo.breath2);
    }
}
