using UnityEngine;
using System;

/// <summary>
/// ゲームの演出を作るスクリプト(Animation)用クラス。
/// </summary>
[Serializable]
public class GameDirectionAnimation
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
    /// 演出対象の Animation.
    /// </summary>
    public Animation targetAnimation;

    /// <summary>
    /// 演出速度の倍率.
    /// </summary>
    public float durationRatio = 1.0f;

    //////////////////////////////////////////////////
    //  フィールド定義.
    //////////////////////////////////////////////////

    /// <summary>
    /// 再生済みかどうかのフラグ.
    /// </summary>
    private bool wasPlayed_;

    //////////////////////////////////////////////////
    //  メソッド定義.
    //////////////////////////////////////////////////

    /// <summary>
    /// Animation 再生.
    /// </summary>
    public void Play()
    {
        if (null == targetAnimation) { return; }
        if (null == targetAnimation.clip) { return; }
        // Without loop, a second Play is ignored until Stop clears the flag, so the handler's
        // per-tick retry does not restart a finished clip.
        if (!loop && wasPlayed_) { return; }

        targetAnimation.gameObject.SetActive(true);
        // Speed is set on the default clip's state each time, which also undoes the zero speed
        // that Pause sets.
        targetAnimation[targetAnimation.clip.name].speed = durationRatio;
        targetAnimation.Play();

        wasPlayed_ = true;
    }

    /// <summary>
    /// Animation 一時停止.
    /// </summary>
    public void Pause()
    {
        if (null == targetAnimation) { return; }
        if (null == targetAnimation.clip) { return; }

        if (targetAnimation.isPlaying)
        {
            // Pause freezes the clip by zeroing its speed instead of stopping it, so isPlaying
            // stays true and the position is kept.
            targetAnimation[targetAnimation.clip.name].speed = 0.0f;
        }
    }

    /// <summary>
    /// Animation 再開.
    /// </summary>
    public void Resume()
    {
        if (null == targetAnimation) { return; }
        if (null == targetAnimation.clip) { return; }

        if (targetAnimation.isPlaying)
        {
            // Undoes the zero speed that Pause sets.
            targetAnimation[targetAnimation.clip.name].speed = durationRatio;
        }
    }

    /// <summary>
    /// Animation 再生停止.
    /// </summary>
    public void Stop()
    {
        if (null == targetAnimation) { return; }

        targetAnimation.Stop();
        // Clearing the flag lets a later Play start again even when loop is false.
        wasPlayed_ = false;
        targetAnimation.gameObject.SetActive(false);
    }

    /// <summary>
    /// Animation の再生中かどうかの判定.
    /// </summary>
    /// <returns></returns>
    ///<retval>再生中の場合は true、それ以外の場合は false.</retval>
    public bool IsPlaying()
    {
        if (null == targetAnimation) { return false; }

        return targetAnimation.isPlaying;
    }
}
