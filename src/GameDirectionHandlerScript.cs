/*
 * Runs a timed effect made of animations, particle systems and audio sources, each started once
 * its own delay has passed since Play. Play, Pause, Resume and Stop move a small state machine and
 * the start time. FixedUpdate does the timing: it starts each child that is idle and past its
 * delay, and after entirePlayTime it stops everything and calls delegateEndOfDirection. Pause and
 * Resume pass straight to the children and shift the start time so that time spent paused is not
 * counted. Any of the three arrays may be null and is then skipped.
 */
using System;
using UnityEngine;

/// <summary>
/// ゲームの演出を作るために使います。
/// </summary>
public class GameDirectionHandlerScript : MonoBehaviour
{
    //////////////////////////////////////////////////
    //  プロパティ定義.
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
    /// 演出を行う Animation の配列情報.
    /// </summary>
    public GameDirectionAnimation[] arrayAnimationTable;

    /// <summary>
    /// 演出を行う ParticleSystem の配列情報.
    /// </summary>
    public GameDirectionParticleSystem[] arrayParticleSystemTable;

    /// <summary>
    /// 演出を行う AudioSource の配列情報.
    /// </summary>
    public GameDirectionAudioSource[] arrayAudioSourceTable;

    /// <summary>
    /// 演出終了時に呼び出されるデリゲート.
    /// </summary>
    public AppReference.Delegate_void_void delegateEndOfDirection;

    //////////////////////////////////////////////////
    //  フィールド定義.
    //////////////////////////////////////////////////

    /// <summary>
    /// 進行状態.
    /// </summary>
    private enum eState
    {
        /// <summary>
        /// FixedUpdate acts only in play. Pause holds the clock until Resume or Play. Stop is also
        /// the value of the field before anything is set.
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
    //  継承メソッド定義.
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
            // From stop, only the clock starts here; no child is played, because FixedUpdate
            // starts them on later steps.
            case eState.stop:
                playStartedTime_ = Time.time;
                handlerState_ = eState.play;
                break;
            // Play on a paused handler acts as Resume. Play while already playing does nothing and
            // keeps the original start time.
            case eState.pause:
                Resume();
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
        // Returning when not playing keeps a second Pause from overwriting pausedTime_, which
        // Resume needs to measure the whole pause.
        if (!eState.play.Equals(handlerState_)) { return; }

        if (null != arrayAnimationTable)
        {
            for (int i = 0, length = arrayAnimationTable.Length; i < length; i++)
            {
                arrayAnimationTable[i].Pause();
            }
        }

        if (null != arrayParticleSystemTable)
        {
            for (int i = 0, length = arrayParticleSystemTable.Length; i < length; i++)
            {
                arrayParticleSystemTable[i].Pause();
            }
        }

        if (null != arrayAudioSourceTable)
        {
            for (int i = 0, length = arrayAudioSourceTable.Length; i < length; i++)
            {
                arrayAudioSourceTable[i].Pause();
            }
        }

        pausedTime_ = Time.time;
        handlerState_ = eState.pause;
    }

    /// <summary>
    /// 再開.
    /// </summary>
    public void Resume()
    {
        // The start time moves on by the time spent paused, so paused time counts toward neither
        // the delays nor entirePlayTime, and the children go on from where they were paused.
        if (eState.pause.Equals(handlerState_))
        {
            // Example: started at 10, paused at 12, resumed at 15; the start time becomes 13, so
            // the elapsed time is 2 again, as it was at the pause.
            playStartedTime_ += Time.time - pausedTime_;

            if (null != arrayAnimationTable)
            {
                for (int i = 0, length = arrayAnimationTable.Length; i < length; i++)
                {
                    arrayAnimationTable[i].Resume();
                }
            }

            if (null != arrayParticleSystemTable)
            {
                for (int i = 0, length = arrayParticleSystemTable.Length; i < length; i++)
                {
                    arrayParticleSystemTable[i].Resume();
                }
            }

            if (null != arrayAudioSourceTable)
            {
                for (int i = 0, length = arrayAudioSourceTable.Length; i < length; i++)
                {
                    arrayAudioSourceTable[i].Resume();
                }
            }

            handlerState_ = eState.play;
        }
    }

    /// <summary>
    /// 停止.
    /// </summary>
    public void Stop()
    {
        // A paused handler stops too.
        if (eState.stop.Equals(handlerState_)) { return; }

        if (null != arrayAnimationTable)
        {
            for (int i = 0, length = arrayAnimationTable.Length; i < length; i++)
            {
                arrayAnimationTable[i].Stop();
            }
        }

        if (null != arrayParticleSystemTable)
        {
            for (int i = 0, length = arrayParticleSystemTable.Length; i < length; i++)
            {
                arrayParticleSystemTable[i].Stop();
            }
        }

        if (null != arrayAudioSourceTable)
        {
            for (int i = 0, length = arrayAudioSourceTable.Length; i < length; i++)
            {
                arrayAudioSourceTable[i].Stop();
            }
        }

        // The animation and particle children's Stop also clear their played flag, so non-looping
        // ones can play again in the next run.
        playStartedTime_ = 0.0f;
        handlerState_ = eState.stop;
    }

    /// <summary>
    /// 最初の更新前に呼び出し.
    /// </summary>
    private void Start()
    {
        // Unity calls Start once per object, so playOnAwake plays only the first time, not on each
        // re-enable.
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

        if (null != arrayAnimationTable)
        {
            for (int i = 0, length = arrayAnimationTable.Length; i < length; i++)
            {
                // A child starts when it is idle and the elapsed time is strictly past its delay;
                // with delayTime 0.3 that is the first fixed step after 0.3 seconds of play time.
                // A finished non-looping child is asked again each step, but its own Play returns
                // once it has played, while a looping child is restarted each time it stops.
                if (false == arrayAnimationTable[i].IsPlaying() &&
                    playElapsedTime > arrayAnimationTable[i].delayTime)
                {
                    arrayAnimationTable[i].Play();
                }
            }
        }

        if (null != arrayParticleSystemTable)
        {
            for (int i = 0, length = arrayParticleSystemTable.Length; i < length; i++)
            {
                if (false == arrayParticleSystemTable[i].IsPlaying() &&
                    playElapsedTime > arrayParticleSystemTable[i].delayTime)
                {
                    arrayParticleSystemTable[i].Play();
                }
            }
        }

        if (null != arrayAudioSourceTable)
        {
            for (int i = 0, length = arrayAudioSourceTable.Length; i < length; i++)
            {
                if (false == arrayAudioSourceTable[i].IsPlaying() &&
                    playElapsedTime > arrayAudioSourceTable[i].delayTime)
                {
                    arrayAudioSourceTable[i].Play();
                }
            }
        }

        // Example: with entirePlayTime 1.0 and a child delayed 1.2, the run ends first and that
        // child never starts. The end check runs after this step's children were started, using
        // the same elapsed value.
        if (playElapsedTime > entirePlayTime)
        {
            // Stop runs before the callback, so the callback sees the stop state and may call Play
            // to begin a new run.
            Stop();

            if (delegateEndOfDirection != null)
            {
                delegateEndOfDirection();
            }
        }
    }
}
