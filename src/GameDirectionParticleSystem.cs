using System;
using UnityEngine;

/// <summary>
/// ゲームの演出を作るスクリプト(ParticleSystem)用クラス。
/// </summary>
[Serializable]
public class GameDirectionParticleSystem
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
    /// 演出対象の ParticleSystem.
    /// </summary>
    public ParticleSystem targetParticleSystem;

    /// <summary>
    /// 演出速度の倍率.
    /// </summary>
    public float durationRatio = 1.0f;

    /// <summary>
    /// オフセット量.
    /// </summary>
    public Vector3 offset = Vector3.zero;

    //////////////////////////////////////////////////
    //  フィールド定義.
    //////////////////////////////////////////////////

    /// <summary>
    /// 再生済みかどうかのフラグ.
    /// </summary>
    private bool wasPlayed_;

    /// <summary>
    /// 再生を開始した時点での位置情報を保持しておくためのバッファ.
    /// </summary>
    private Vector3 originPosition = Vector3.zero;

    /// <summary>
    /// 一時停止中かどうかのフラグ.
    /// </summary>
    private bool paused_;

    //////////////////////////////////////////////////
    //  メソッド定義.
    //////////////////////////////////////////////////

    /// <summary>
    /// ParticleSystem 再生.
    /// </summary>
    public void Play()
    {
        if (null == targetParticleSystem) { return; }
        // Without loop, the effect plays once until Stop resets the flag, even though the handler
        // retries it every tick.
        if (!loop && wasPlayed_) { return; }

        targetParticleSystem.gameObject.SetActive(true);
        // Example: durationRatio 1.5 gives a playback speed of 1.5, whatever the system's own
        // duration.
        targetParticleSystem.playbackSpeed = durationRatio;

        // GetComponentsInChildren includes the root system, so the same speed is applied to the
        // root and to every child emitter.
        ParticleSystem[] arrayChildSystem = targetParticleSystem.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem system in arrayChildSystem)
        {
            system.playbackSpeed = durationRatio;
        }

        // The position before the offset is kept so that Stop can put it back; playing again
        // without Stop keeps the offset already added.
        if (!wasPlayed_)
        {
            originPosition = targetParticleSystem.transform.localPosition;
            targetParticleSystem.transform.localPosition += offset;
        }
        targetParticleSystem.Play();

        wasPlayed_ = true;
    }

    /// <summary>
    /// ParticleSystem 一時停止.
    /// </summary>
    public void Pause()
    {
        if (null == targetParticleSystem) { return; }

        if (targetParticleSystem.isPlaying)
        {
            targetParticleSystem.Pause();
            paused_ = true;
        }
    }

    /// <summary>
    /// ParticleSystem 再開.
    /// </summary>
    public void Resume()
    {
        if (null == targetParticleSystem) { return; }

        if (paused_)
        {
            targetParticleSystem.Play();
            paused_ = false;
        }
    }

    /// <summary>
    /// ParticleSystem 再生停止.
    /// </summary>
    public void Stop()
    {
        if (null == targetParticleSystem) { return; }

        targetParticleSystem.Stop();
        // Clear removes the particles still alive, so the effect disappears at once instead of
        // fading out.
        targetParticleSystem.Clear();
        // Only a played system was moved by the offset.
        if (wasPlayed_)
        {
            targetParticleSystem.transform.localPosition = originPosition;
        }
        wasPlayed_ = false;
        paused_ = false;
        targetParticleSystem.gameObject.SetActive(false);
    }

    /// <summary>
    /// ParticleSystem の再生中かどうかの判定.
    /// </summary>
    /// <returns></returns>
    ///<retval>再生中の場合は true、それ以外の場合は false.</retval>
    public bool IsPlaying()
    {
        if (null == targetParticleSystem) { return false; }

        return targetParticleSystem.isPlaying;
    }
}
