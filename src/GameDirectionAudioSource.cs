using UnityEngine;
using System;

/// <summary>
/// ゲームの演出を作るスクリプト(AudioSource)用クラス。
/// </summary>
[Serializable]
public class GameDirectionAudioSource
{
    //////////////////////////////////////////////////
    //  プロパティ定義.
    //////////////////////////////////////////////////

    /// <summary>
    /// 開始遅延時間.
    /// </summary>
    public float delayTime;

    /// <summary>
    /// ループ処理したいかどうか判定.
    /// </summary>
    public bool loop;

    /// <summary>
    /// 演出対象の AudioSource.
    /// </summary>
    public AudioSource targetAudioSource;

    //////////////////////////////////////////////////
    //  フィールド定義.
    //////////////////////////////////////////////////

    /// <summary>
    /// 再生済みかどうかのフラグ.
    /// </summary>
    private bool wasPlayed_;

    /// <summary>
    /// 一時停止中かどうかのフラグ.
    /// </summary>
    private bool paused_;

    //////////////////////////////////////////////////
    //  メソッド定義.
    //////////////////////////////////////////////////

    /// <summary>
    /// AudioSource 再生.
    /// </summary>
    public void Play()
    {
        if (null == targetAudioSource) { return; }
        // Without loop, the sound plays once until Stop resets the flag, even though the handler
        // retries it every tick.
        if (!loop && wasPlayed_) { return; }

        targetAudioSource.gameObject.SetActive(true);
        targetAudioSource.Play();

        wasPlayed_ = true;
    }

    /// <summary>
    /// AudioSource 一時停止.
    /// </summary>
    public void Pause()
    {
        if (null == targetAudioSource) { return; }

        if (targetAudioSource.isPlaying)
        {
            targetAudioSource.Pause();
            paused_ = true;
        }
    }

    /// <summary>
    /// AudioSource 再開.
    /// </summary>
    public void Resume()
    {
        if (null == targetAudioSource) { return; }

        if (paused_)
        {
            // Play goes on from where Pause left the sound.
            targetAudioSource.Play();
            paused_ = false;
        }
    }

    /// <summary>
    /// AudioSource 再生停止.
    /// </summary>
    public void Stop()
    {
        if (null == targetAudioSource) { return; }

        targetAudioSource.Stop();
        wasPlayed_ = false;
        paused_ = false;
    }

    /// <summary>
    /// AudioSource の再生中かどうかの判定.
    /// </summary>
    /// <returns></returns>
    ///<retval>再生中の場合は true、それ以外の場合は false.</retval>
    public bool IsPlaying()
    {
        if (null == targetAudioSource) { return false; }

        return targetAudioSource.isPlaying;
    }
}
