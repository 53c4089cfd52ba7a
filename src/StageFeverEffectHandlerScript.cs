/*
 * Drives the fever-mode particle effects as four separate sequences on one singleton: a spinning
 * touch effect, the entire fever effect, an appearance sequence and an out sequence. Each timed
 * sequence keeps an eEffectState and a coroutine that steps once per fixed update, adds
 * Time.deltaTime to its own clock and leaves its loop as soon as the state is no longer play. The
 * spin speed is pushed by SetFeverTouchEffectRotate and pulled back toward rest by friction inside
 * the touch coroutine. The appearance sequence starts a looping sound and stores its handle in
 * entireEffectSoundID. The out sequence and OnDisable stop that sound through the stored handle,
 * so the out sequence relies on the appearance sequence having run first.
 */
using UnityEngine;
using System.Collections;

public class StageFeverEffectHandlerScript : SingletonMonoBehaviour<StageFeverEffectHandlerScript>
{
    /// <summary>
    /// Spin speed in degrees per second about the local z axis, negative for right spin and
    /// positive for left. SetFeverTouchEffectRotate raises it and the touch coroutine applies
    /// friction to it. EnableFeverTouchEffect does not reset it, so any spin left over from the
    /// last run carries into the next.
    /// </summary>
    private float currentAngularVelocity_                            = 0.0f;
    /// <summary>
    /// Only the play state keeps the touch coroutine looping; pause and stop make it leave at its
    /// next loop test.
    /// </summary>
    private eEffectState feverTouchEffectDirectionState_             = eEffectState.stop;
    /// <summary>
    /// Called once by the touch coroutine when its clock reaches feverTouchEffectDuration_.
    /// </summary>
    private AppReference.Delegate_void_void delegateEndOfFeverTouchEffect_;
    private float feverTouchEffectDuration_                          = 0.0f;
    private float currentFeverTouchEffectTime_                       = 0.0f;
    public ParticleSystem feverTouchEffect;
    private Transform cashedFeverTouchEffectTransform_;
    public ParticleSystem feverMoonIdleEffect;

    /// <summary>
    /// Right values are negative and left values are positive. Each friction value has the sign
    /// that moves the velocity toward zero when it is subtracted: a positive velocity loses 13.75
    /// per step and a negative velocity gains 13.75.
    /// </summary>
    private float maximalRightAngularVelocity_                       = -720.0f;
    private float maximalLeftAngularVelocity_                        = 720.0f;
    private float rightAngularAcceleration_                          = -6.5f;
    private float leftAngularAcceleration_                           = 6.5f;
    private float rightFrictionalForce_                              = 13.75f;
    private float leftFrictionalForce_                               = -13.75f;

    /// <summary>
    /// Caches the touch effect's Transform on first use and returns null while feverTouchEffect is
    /// unassigned.
    /// </summary>
    private Transform feverTouchEffectTransform_
    {
        get
        {
            if( null == feverTouchEffect ) return null;
            if( null == cashedFeverTouchEffectTransform_ ) cashedFeverTouchEffectTransform_ = feverTouchEffect.transform;
            return cashedFeverTouchEffectTransform_;
        }
    }

    /// <summary>
    /// Does nothing unless both particle systems are assigned. Activates and plays them, stores the
    /// duration and callback, resets the effect clock to zero and sets the state to play before the
    /// coroutine restarts. Without play, the restarted coroutine would leave its loop at once.
    /// </summary>
    public void EnableFeverTouchEffect( float _duration, AppReference.Delegate_void_void _delegateEndOfFeverTouchEffect )
    {
        if( null == feverTouchEffect ) return;
        if( null == feverMoonIdleEffect  ) return;

        feverTouchEffect     .gameObject.SetActive( true );
        feverMoonIdleEffect  .gameObject.SetActive( true );

        feverTouchEffect     .Play();
        feverMoonIdleEffect  .Play();

        feverTouchEffectDuration_               = _duration;
        currentFeverTouchEffectTime_            = 0.0f;
        delegateEndOfFeverTouchEffect_          = _delegateEndOfFeverTouchEffect;
        feverTouchEffectDirectionState_         = eEffectState.play;

        // Started by name so that an earlier coroutine still running is stopped first.
        StopCoroutine( "CoroutainFeverTouchEffect_" );
        StartCoroutine( "CoroutainFeverTouchEffect_" );
    }

    /// <summary>
    /// Sets the state to stop so the running coroutine leaves its loop at its next test; the end
    /// callback is not called on this path.
    /// </summary>
    public void DisableFeverTouchEffect()
    {
        if( null == feverTouchEffect ) return;
        if( null == feverMoonIdleEffect  ) return;

        feverTouchEffect     .Stop();
        feverMoonIdleEffect  .Stop();
        feverTouchEffect     .gameObject.SetActive( false );
        feverMoonIdleEffect  .gameObject.SetActive( false );

        feverTouchEffectDirectionState_         = eEffectState.stop;
    }

    /// <summary>
    /// Pausing makes the spin coroutine leave its loop; ResumeFeverTouchEffect starts it again.
    /// </summary>
    public void PauseFeverTouchEffect()
    {
        if( null == feverTouchEffect ) return;
        // Only the touch effect is paused; the moon idle effect keeps playing.
        feverTouchEffect.Pause();
        feverTouchEffectDirectionState_         = eEffectState.pause;
    }

    /// <summary>
    /// Does not reset currentFeverTouchEffectTime_, so the restarted coroutine runs only for what
    /// is left of the duration. For example, a run paused at 1.5 of 4 seconds ends after 2.5 more
    /// seconds of accumulated time.
    /// </summary>
    public void ResumeFeverTouchEffect()
    {
        if( null == feverTouchEffect ) return;
        feverTouchEffect.Play();
        feverTouchEffectDirectionState_         = eEffectState.play;
        StopCoroutine( "CoroutainFeverTouchEffect_" );
        StartCoroutine( "CoroutainFeverTouchEffect_" );
    }

    /// <summary>
    /// Each call adds one acceleration step toward the chosen side and clamps only on that side.
    /// Example: starting from 0, right spin adds -6.5 per call, so 110 calls give -715, and the
    /// 111th gives -721.5, which is clamped to -720. A call for the other side must first cancel
    /// the current speed before the spin turns the other way.
    /// </summary>
    public void SetFeverTouchEffectRotate( bool _TRightSpinFLeftSpin )
    {
        if( null == feverTouchEffect ) return;

        float maximalAngularVelocity  = 0.0f;
        float angularAcceleration     = 0.0f;

        if( true == _TRightSpinFLeftSpin )
        {
            maximalAngularVelocity    = maximalRightAngularVelocity_;
            angularAcceleration       = rightAngularAcceleration_;
        }
        else
        {
            maximalAngularVelocity    = maximalLeftAngularVelocity_;
            angularAcceleration       = leftAngularAcceleration_;
        }

        currentAngularVelocity_ += angularAcceleration;

        if( true == _TRightSpinFLeftSpin )
        {
            // The right limit is negative, so the velocity has gone past it when it is below -720.
            if( maximalAngularVelocity > currentAngularVelocity_ )
            {
                currentAngularVelocity_ = maximalAngularVelocity;
            }
        }
        else
        {
            if( maximalAngularVelocity < currentAngularVelocity_ )
            {
                currentAngularVelocity_ = maximalAngularVelocity;
            }
        }
    }

    private IEnumerator CoroutainFeverTouchEffect_()
    {
        if( null == feverTouchEffect ) yield break;

        while( eEffectState.play.Equals( feverTouchEffectDirectionState_ ) )
        {
            // float.Epsilon is the rest value written below; at exactly that value no friction is
            // applied.
            if( currentAngularVelocity_ == float.Epsilon )
            {
            }
            else if( float.Epsilon < currentAngularVelocity_ )
            {
                // Positive (left) spin: subtracting 13.75 slows it toward zero.
                currentAngularVelocity_ -= rightFrictionalForce_;
            }
            else if( float.Epsilon > currentAngularVelocity_ )
            {
                // Zero or negative (right) spin: subtracting -13.75 adds 13.75.
                currentAngularVelocity_ -= leftFrictionalForce_;
            }

            // Snaps any speed inside ±17.1875 (1.25 times the friction) to the rest value, so that
            // friction cannot overshoot zero and leave a small spin the other way. Example: a
            // speed of 20 drops to 6.25 after friction, which is inside the band, so it becomes
            // float.Epsilon.
            if( leftFrictionalForce_*1.25f < currentAngularVelocity_ && rightFrictionalForce_*1.25f > currentAngularVelocity_ )
            {
                currentAngularVelocity_ = float.Epsilon;
            }

            // Example: at 360 degrees per second and a deltaTime of 0.02, the angle grows by 7.2
            // degrees.
            float angularValue = feverTouchEffectTransform_.localRotation.eulerAngles.z + (currentAngularVelocity_ * Time.deltaTime);

            // Only the z angle is kept; any x or y rotation on the transform is replaced by zero.
            feverTouchEffectTransform_    .localRotation = Quaternion.Euler( 0, 0, angularValue );

            // The clock advances after the rotation, so the final step still turns the effect
            // before the duration check.
            currentFeverTouchEffectTime_     += Time.deltaTime;

            // On expiry the callback runs and the coroutine ends. The state stays play and the
            // particles keep playing until DisableFeverTouchEffect is called.
            if( feverTouchEffectDuration_ <= currentFeverTouchEffectTime_ )
            {
                if( null != delegateEndOfFeverTouchEffect_ ) delegateEndOfFeverTouchEffect_();
                yield break;
            }

            // One loop step per fixed update.
            yield return new WaitForFixedUpdate();
        }

        // Reached only when the state has left play after a pause or stop; it waits one more fixed
        // update and ends.
        yield return new WaitForFixedUpdate();
    }

    public ParticleSystem entireFeverEffect;
    /// <summary>
    /// Seconds between IsAlive checks in the alive-check coroutine, so the effect is switched off
    /// up to one second after its last particle dies.
    /// </summary>
    private float entireFeverEffectDuration_                        = 1.0f;
    /// <summary>
    /// Handle of the looping sound started by the appearance sequence. It stays int.MinValue until
    /// that sound starts, and the out sequence and OnDisable pass it to StopAudio.
    /// </summary>
    private int entireEffectSoundID                                 = int.MinValue;
    /// <summary>
    /// Activates the effect if needed. An effect that is already playing is restarted from the
    /// beginning, and the previous run's alive-check coroutine is stopped before a new one starts.
    /// </summary>
    public void PlayFeverEntireEffect()
    {
        if( null == entireFeverEffect ) return;
        if( false == entireFeverEffect.gameObject.activeInHierarchy )
        {
                entireFeverEffect.gameObject.SetActive( true );
        }
        if( true == entireFeverEffect.isPlaying )
        {
            entireFeverEffect.Stop();
            StopCoroutine( "CoroutineAliveCheckFeverEntireEffect_" );
        }
        entireFeverEffect.Play();
        // Started by name, so that the StopCoroutine above reaches it.
        StartCoroutine( "CoroutineAliveCheckFeverEntireEffect_" );
    }

    /// <summary>
    /// Stops and deactivates the effect at once instead of waiting for its particles to die out.
    /// </summary>
    public void StopFeverEntireEffect()
    {
        if( null == entireFeverEffect ) return;
        entireFeverEffect.Stop();
        entireFeverEffect.gameObject.SetActive( false );
    }

    public void PauseFeverEntireEffect()
    {
        if( null == entireFeverEffect ) return;
        entireFeverEffect.Pause();
    }

    /// <summary>
    /// Polls IsAlive once per entireFeverEffectDuration_. Once no particles remain, it stops and
    /// deactivates the effect, so a single Play call is cleaned up with no further call.
    /// </summary>
    private IEnumerator CoroutineAliveCheckFeverEntireEffect_()
    {
        while( true == entireFeverEffect.IsAlive() )
        {
            yield return new WaitForSeconds( entireFeverEffectDuration_ );
        }

        entireFeverEffect.Stop();
        entireFeverEffect.gameObject.SetActive( false );

        yield break;
    }

    private eEffectState appearanceDirectionState_                  = eEffectState.stop;
    public string AppreanceDirectionSettings  = string.Empty;
    /// <summary>
    /// With the defaults, the appearance runs for 4 seconds of accumulated time and its callback
    /// fires once after 3.8 seconds, shortly before every effect is stopped.
    /// </summary>
    public float entireFeverAppearanceDirectionDuration             = 4.0f;
    public float feverAppearanceCallbackDelay                       = 3.8f;
    private AppReference.Delegate_void_void delegateEndOfFeverAppearance_;
    /// <summary>
    /// Keeps the appearance callback to a single call per PlayFeverAppearance.
    /// </summary>
    private bool isFeverAppearanceCallbackCalled_                   = false;
    private float currentFeverAppearanceDirectionTime_              = 0.0f;
    /// <summary>
    /// The appearance coroutine starts each effect below once the sequence clock passes that
    /// effect's delayTime.
    /// </summary>
    public GameDirectionParticleSystem feverStartMessageAppearanceEffect;
    public GameDirectionParticleSystem feverStartMessageIdleEffect;
    public GameDirectionParticleSystem feverStartMessageOutEffect;
    public GameDirectionParticleSystem feverFireStartMessageAppearanceEffect;
    public GameDirectionParticleSystem feverFireStartMessageIdleEffect;
    public GameDirectionParticleSystem feverFireStartMessageOutEffect;
    public GameDirectionParticleSystem feverMoonAppearanceEffect;
    public GameDirectionParticleSystem entireFeverAppearanceEffect;
    /// <summary>
    /// Does nothing unless all eight effects are assigned. Resets the clock and the callback flag,
    /// and stops every effect so each starts again from its own delay. It then starts the coroutine
    /// by name so ResumeFeverAppearance can stop it.
    /// </summary>
    public void PlayFeverAppearance( AppReference.Delegate_void_void _feverAppearanceTimeEndDelegate )
    {
        if( null == feverStartMessageAppearanceEffect ) return;
        if( null == feverStartMessageIdleEffect ) return;
        if( null == feverStartMessageOutEffect ) return;
        if( null == feverFireStartMessageAppearanceEffect ) return;
        if( null == feverFireStartMessageIdleEffect ) return;
        if( null == feverFireStartMessageOutEffect ) return;
        if( null == feverMoonAppearanceEffect ) return;
        if( null == entireFeverAppearanceEffect ) return;

        isFeverAppearanceCallbackCalled_    = false;
        currentFeverAppearanceDirectionTime_    = 0.0f;
        delegateEndOfFeverAppearance_      = _feverAppearanceTimeEndDelegate;

        feverStartMessageAppearanceEffect   .Stop();
        feverStartMessageIdleEffect         .Stop();
        feverStartMessageOutEffect          .Stop();
        feverFireStartMessageAppearanceEffect   .Stop();
        feverFireStartMessageIdleEffect     .Stop();
        feverFireStartMessageOutEffect      .Stop();
        feverMoonAppearanceEffect           .Stop();
        entireFeverAppearanceEffect         .Stop();

        appearanceDirectionState_           = eEffectState.play;

        StartCoroutine( "CoroutainFeverAppearance_" );
    }

    public void PauseFeverAppearance()
    {
        if( null == feverStartMessageAppearanceEffect ) return;
        if( null == feverStartMessageIdleEffect ) return;
        if( null == feverStartMessageOutEffect ) return;
        if( null == feverFireStartMessageAppearanceEffect ) return;
        if( null == feverFireStartMessageIdleEffect ) return;
        if( null == feverFireStartMessageOutEffect ) return;
        if( null == feverMoonAppearanceEffect ) return;
        if( null == entireFeverAppearanceEffect ) return;
        if( false == eEffectState.play.Equals( appearanceDirectionState_ ) ) return;

        // Only effects already playing are paused. Effects still waiting for their delay stay
        // stopped; because the clock is kept, the delay test starts them after resuming.
        if( true == feverStartMessageAppearanceEffect.IsPlaying() ) feverStartMessageAppearanceEffect.Pause();
        if( true == feverStartMessageIdleEffect.IsPlaying() ) feverStartMessageIdleEffect.Pause();
        if( true == feverStartMessageOutEffect.IsPlaying() ) feverStartMessageOutEffect.Pause();
        if( true == feverFireStartMessageAppearanceEffect.IsPlaying() ) feverFireStartMessageAppearanceEffect.Pause();
        if( true == feverFireStartMessageIdleEffect.IsPlaying() ) feverFireStartMessageIdleEffect.Pause();
        if( true == feverFireStartMessageOutEffect.IsPlaying() ) feverFireStartMessageOutEffect.Pause();
        if( true == feverMoonAppearanceEffect.IsPlaying() ) feverMoonAppearanceEffect.Pause();
        if( true == entireFeverAppearanceEffect.IsPlaying() ) entireFeverAppearanceEffect.Pause();

        appearanceDirectionState_           = eEffectState.pause;
    }

    /// <summary>
    /// The appearance coroutine has left its loop on pause, so it is started again here.
    /// </summary>
    public void ResumeFeverAppearance()
    {
        if( null == feverStartMessageAppearanceEffect ) return;
        if( null == feverStartMessageIdleEffect ) return;
        if( null == feverStartMessageOutEffect ) return;
        if( null == feverFireStartMessageAppearanceEffect ) return;
        if( null == feverFireStartMessageIdleEffect ) return;
        if( null == feverFireStartMessageOutEffect ) return;
        if( null == feverMoonAppearanceEffect ) return;
        if( null == entireFeverAppearanceEffect ) return;
        // Only a paused appearance can resume; a call during play or after the end does nothing.
        if( false == eEffectState.pause.Equals( appearanceDirectionState_ ) ) return;

        appearanceDirectionState_           = eEffectState.play;
        StopCoroutine( "CoroutainFeverAppearance_" );
        StartCoroutine( "CoroutainFeverAppearance_" );
    }

    private IEnumerator CoroutainFeverAppearance_()
    {
        if( null == feverStartMessageAppearanceEffect ) yield break;
        if( null == feverStartMessageIdleEffect ) yield break;
        if( null == feverStartMessageOutEffect ) yield break;
        if( null == feverFireStartMessageAppearanceEffect ) yield break;
        if( null == feverFireStartMessageIdleEffect ) yield break;
        if( null == feverFireStartMessageOutEffect ) yield break;
        if( null == feverMoonAppearanceEffect ) yield break;
        if( null == entireFeverAppearanceEffect ) yield break;

        while( eEffectState.play.Equals( appearanceDirectionState_ ) )
        {
            // Example: with a 0.02 step, the clock reads about 1.0 after 50 steps, and by then
            // every effect with a delayTime below that has been started.
            currentFeverAppearanceDirectionTime_    += Time.deltaTime;

            // An effect starts when it is not playing and the clock has passed its delay. The test
            // runs on every step, so any effect that reports not playing after its delay is
            // started again.
            if( false == feverStartMessageAppearanceEffect.IsPlaying()
             && currentFeverAppearanceDirectionTime_ > feverStartMessageAppearanceEffect.delayTime
              ) { feverStartMessageAppearanceEffect.Play(); }

            // The one-shot sound plays each time this effect is started.
            if( false == feverStartMessageIdleEffect.IsPlaying()
             && currentFeverAppearanceDirectionTime_ > feverStartMessageIdleEffect.delayTime
              ) { feverStartMessageIdleEffect.Play(); SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eff_fever_03 ); }

            if( false == feverStartMessageOutEffect.IsPlaying()
             && currentFeverAppearanceDirectionTime_ > feverStartMessageOutEffect.delayTime
              ) { feverStartMessageOutEffect.Play(); }

            if( false == feverFireStartMessageAppearanceEffect.IsPlaying()
             && currentFeverAppearanceDirectionTime_ > feverFireStartMessageAppearanceEffect.delayTime
              ) { feverFireStartMessageAppearanceEffect.Play(); }

            if( false == feverFireStartMessageIdleEffect.IsPlaying()
             && currentFeverAppearanceDirectionTime_ > feverFireStartMessageIdleEffect.delayTime
              ) { feverFireStartMessageIdleEffect.Play(); }

            if( false == feverFireStartMessageOutEffect.IsPlaying()
             && currentFeverAppearanceDirectionTime_ > feverFireStartMessageOutEffect.delayTime
              ) { feverFireStartMessageOutEffect.Play(); }

            if( false == feverMoonAppearanceEffect.IsPlaying()
             && currentFeverAppearanceDirectionTime_ > feverMoonAppearanceEffect.delayTime
              ) { feverMoonAppearanceEffect.Play(); }

            if( false == entireFeverAppearanceEffect.IsPlaying()
             && currentFeverAppearanceDirectionTime_ > entireFeverAppearanceEffect.delayTime
              ) {
                entireFeverAppearanceEffect.Play();
                SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eff_fever_01 );
                // Starts the looping sound and writes its handle into entireEffectSoundID, which
                // the out sequence later uses to stop it.
                SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudio( AppReference.eAudioID.eff_fever_04, true, AudioPlayerScript.volumeEffectSound, out entireEffectSoundID );
            }

            // Fires at most once per run, on the first step past feverAppearanceCallbackDelay;
            // with no callback set, the flag stays false.
            if( null != delegateEndOfFeverAppearance_ && false == isFeverAppearanceCallbackCalled_
             && feverAppearanceCallbackDelay < currentFeverAppearanceDirectionTime_
            ) {
                delegateEndOfFeverAppearance_();
                isFeverAppearanceCallbackCalled_    = true;
            }

            // After the full duration, every effect is stopped and the state is set to stop, so
            // later pause or resume calls are ignored.
            if( entireFeverAppearanceDirectionDuration < currentFeverAppearanceDirectionTime_ )
            {
                feverStartMessageAppearanceEffect.Stop();
                feverStartMessageIdleEffect.Stop();
                feverStartMessageOutEffect.Stop();
                feverFireStartMessageAppearanceEffect.Stop();
                feverFireStartMessageIdleEffect.Stop();
                feverFireStartMessageOutEffect.Stop();
                feverMoonAppearanceEffect.Stop();
                entireFeverAppearanceEffect.Stop();
                appearanceDirectionState_   = eEffectState.stop;
                yield break;
            }

            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForFixedUpdate();
    }

    private eEffectState outDirectionState_                         = eEffectState.stop;
    public string OutDirectionSettings          = string.Empty;
    public float entireFeverOutDirectionDuration                    = 2.0f;
    /// <summary>
    /// With both defaults at 2.0, the callback and the end fall on the same step, and the callback
    /// runs first.
    /// </summary>
    public float feverOutCallbackDelay                              = 2.0f;
    private AppReference.Delegate_void_void delegateEndOfFeverOut_;
    private bool isFeverOutCallbackCalled_                          = false;
    private float currentFeverOutDirectionTime_                     = 0.0f;
    public GameDirectionParticleSystem feverMoonEffectOut;
    public GameDirectionParticleSystem entireOutFeverEffect;
    /// <summary>
    /// Does nothing unless both out effects are assigned. Resets the clock and the callback flag,
    /// and stops both effects so they restart from their delays. It sets the state to play before
    /// starting the coroutine.
    /// </summary>
    public void PlayFeverOut( AppReference.Delegate_void_void _feverOutEndDelegate )
    {
        if( null == feverMoonEffectOut ) return;
        if( null == entireOutFeverEffect ) return;

        isFeverOutCallbackCalled_    = false;
        currentFeverOutDirectionTime_    = 0.0f;
        delegateEndOfFeverOut_      = _feverOutEndDelegate;

        feverMoonEffectOut          .Stop();
        entireOutFeverEffect        .Stop();
        outDirectionState_          = eEffectState.play;

        // Started from an IEnumerator rather than by name, so a StopCoroutine call given the
        // coroutine's name does not stop it.
        StartCoroutine( CoroutainFeverOut_() );
    }

    /// <summary>
    /// Sets the state to pause, which ends the out coroutine at its next loop test; the clock and
    /// the callback flag are kept.
    /// </summary>
    public void PauseFeverOut()
    {
        if( null == feverMoonEffectOut ) return;
        if( null == entireOutFeverEffect ) return;
        if( false == eEffectState.play.Equals( outDirectionState_ ) ) return;

        if( true == feverMoonEffectOut.IsPlaying() ) feverMoonEffectOut.Pause();
        if( true == entireOutFeverEffect.IsPlaying() ) entireOutFeverEffect.Pause();

        outDirectionState_           = eEffectState.pause;
    }

    private IEnumerator CoroutainFeverOut_()
    {
        if( null == feverMoonEffectOut ) yield break;
        if( null == entireOutFeverEffect ) yield break;

        while( eEffectState.play.Equals( outDirectionState_ ) )
        {
            currentFeverOutDirectionTime_    += Time.deltaTime;

            if( false == feverMoonEffectOut.IsPlaying()
             && currentFeverOutDirectionTime_ > feverMoonEffectOut.delayTime
              ) {
                feverMoonEffectOut.Play();
                // The looping sound started by the appearance sequence stops as the moon out
                // effect begins.
                SingletonMonoBehaviour<AudioPlayerScript>.instance.StopAudio( entireEffectSoundID );
            }

            if( false == entireOutFeverEffect.IsPlaying()
             && currentFeverOutDirectionTime_ > entireOutFeverEffect.delayTime
              ) { entireOutFeverEffect.Play(); }

            if( null != delegateEndOfFeverOut_ && false == isFeverOutCallbackCalled_
             && feverOutCallbackDelay < currentFeverOutDirectionTime_
            ) {
                delegateEndOfFeverOut_();
                isFeverOutCallbackCalled_    = true;
            }

            if( entireFeverOutDirectionDuration < currentFeverOutDirectionTime_ )
            {
                feverMoonEffectOut.Stop();
                entireOutFeverEffect.Stop();
                outDirectionState_          = eEffectState.stop;
                yield break;
            }

            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// Shared by the touch, appearance and out sequences; only play keeps their coroutines looping.
    /// </summary>
    private enum eEffectState
    {
        stop,
        play,
        pause,
    }

    /// <summary>
    /// Stops the looping appearance sound when this component is disabled, using the last stored
    /// handle.
    /// </summary>
    void OnDisable()
    {
		SingletonMonoBehaviour<AudioPlayerScript>.instance.StopAudio( entireEffectSoundID );
    }
}
