using System;
using UnityEngine;

/// <summary>
/// Counts the shown number up from 0 to value over entirePlayTime after delayTime, then raises the
/// end callback.
/// </summary>
public class NumberCounterScript : MonoBehaviour
{
    //////////////////////////////////////////////////
    //	プロパティ定義.
    //////////////////////////////////////////////////

    /// <summary>
    /// Awake 時に自動再生するかどうかの判定.
    /// </summary>
    public bool playOnAwake;

    /// <summary>
    /// 演出全体の時間.
    /// </summary>
    public float entirePlayTime = 1.0f;

    /// <summary>
    /// The smallest positive float stands in for no delay while keeping the strict comparison with
    /// elapsed time.
    /// </summary>
    public float delayTime = float.Epsilon;

    /// <summary>
    /// 演出を行う NUINumberScript.
    /// </summary>
    public NUINumberScript numberScript;

    /// <summary>
    /// 演出終了時に呼び出されるデリゲート.
    /// </summary>
    public AppReference.Delegate_void_void delegateEndOfDirection;

    /// <summary>
    /// The final number shown; negative values count downward.
    /// </summary>
    public int value;

    //////////////////////////////////////////////////
    //	フィールド定義.
    //////////////////////////////////////////////////

    /// <summary>
    /// 進行状態.
    /// </summary>
    private enum eState
    {
        /// <summary>
        /// stop must stay the default value, so a new component starts stopped.
        /// </summary>
        stop = 0,
        play = 1,
        pause = 2,
    }

    /// <summary>
    /// 全体の進行状態.
    /// </summary>
    private eState handlerState_;

    /// <summary>
    /// 再生を開始した時刻.
    /// </summary>
    private float playStartedTime_;

    /// <summary>
    /// 一時停止した時刻.
    /// </summary>
    private float pausedTime_;

    //////////////////////////////////////////////////
    //	継承メソッド定義.
    //////////////////////////////////////////////////

    //------------------------------------------------
    //	標準メソッド(オーバーライド任意)
    //------------------------------------------------

    /// <summary>
    /// 再生.
    /// </summary>
    public void Play()
    {
        switch (handlerState_)
        {
            case eState.stop:
                playStartedTime_ = Time.time;
                handlerState_ = eState.play;
                break;
            case eState.pause:
                // The time spent paused does not count toward the run.
                playStartedTime_ += Time.time - pausedTime_;
                handlerState_ = eState.play;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 一時停止.
    /// </summary>
    public void Pause()
    {
        if (!eState.play.Equals(handlerState_)) { return; }

        pausedTime_ = Time.time;
        handlerState_ = eState.pause;
    }

    /// <summary>
    /// 停止.
    /// </summary>
    public void Stop()
    {
        // A paused counter stops too, so a later Play starts a fresh run.
        if (eState.stop.Equals(handlerState_)) { return; }

        playStartedTime_ = 0.0f;
        handlerState_ = eState.stop;
    }

    /// <summary>
    /// 有効化のたびに呼び出し.
    /// </summary>
    private void OnEnable()
    {
        if (playOnAwake)
        {
            Play();
        }
    }

    /// <summary>
    /// 物理挙動の更新.
    /// </summary>
    private void FixedUpdate()
    {
        if (!eState.play.Equals(handlerState_)) { return; }

        float playElapsedTime = Time.time - playStartedTime_;

        if (playElapsedTime > delayTime)
        {
            // Example: value 100, entirePlayTime 2 and 0.5 s after the delay gives
            // (int)(100*0.5/2) = 25; the cast truncates toward zero.
            int number = (int)(value * (playElapsedTime - delayTime) / entirePlayTime);

            // The clamp keeps the last ticks from overshooting value, counting up or down.
            if (Math.Abs(number) > Math.Abs(value))
            {
                number = value;
            }

            if (null != numberScript)
            {
                numberScript.number = number.ToString();
            }
        }
        else if (null != numberScript)
        {
            // Zero is shown throughout the delay.
            numberScript.number = "0";
        }

        // Stop runs before the callback, so the callback may call Play again to start a fresh
        // count.
        if (playElapsedTime > (delayTime + entirePlayTime))
        {
            Stop();

            if (delegateEndOfDirection != null)
            {
                delegateEndOfDirection();
            }
        }
    }
}
