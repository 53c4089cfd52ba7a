/*
 * Builds a sound player with two table entries and checks playing, volume clamping, looping,
 * stopping and the removal of one-shot clones. AudioClip.Create takes samples, channels and
 * frequency, so 4000 samples at 1000 Hz give the 4-second lobby track, and 100 samples give the
 * 0.1-second choice sound.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The game's sound player: originals per sound, clones that play, and one-shots that remove
/// themselves when their clip has played.
/// </summary>
public class AudioPlayerTests : TestWorld
{
	private AudioPlayerScript player_;

	public AudioPlayerTests()
	{
		player_ = new GameObject( "AudioPlayer" ).AddComponent<AudioPlayerScript>();
		player_.arrayAudioElement = new AudioDataTable[2];
		player_.arrayAudioElement[0] = new AudioDataTable();
		player_.arrayAudioElement[0].audioID = AppReference.eAudioID.bgm_lobby;
		player_.arrayAudioElement[0].audioClip = AudioClip.Create( "bgm_lobby", 4000, 1, 1000, false );
		player_.arrayAudioElement[1] = new AudioDataTable();
		player_.arrayAudioElement[1].audioID = AppReference.eAudioID.eg_choice;
		player_.arrayAudioElement[1].audioClip = AudioClip.Create( "eg_choice", 100, 1, 1000, false );
		Engine.Step();
	}

	[Fact]
	public void PlaysStopsAndClampsTheVolume()
	{
		int id;
		player_.PlayAudio( AppReference.eAudioID.bgm_lobby, true, 1.5f, out id );
		Assert.True( player_.IsPlaying( id ) );
		Assert.Equal( 4.0f, player_.GetTimeLength( id ) );
		AudioSource source = FindSource_( id );
		Assert.Equal( 1.0f, source.volume );
		player_.SetAudioVolume( id, -0.5f );
		Assert.Equal( 0.0f, source.volume );
		// Five seconds runs past the 4-second clip, so the source still plays only because
		// PlayAudio was asked to loop.
		Engine.Run( 5.0f );
		Assert.True( player_.IsPlaying( id ) );
		player_.StopAudio( id );
		Assert.False( player_.IsPlaying( id ) );
		Assert.True( player_.IsExisting( id ) );
		// eg_judge_good has no entry in the player's table, so PlayAudio hands back the exception
		// value as the id.
		player_.PlayAudio( AppReference.eAudioID.eg_judge_good, out id );
		Assert.Equal( AppReference.EXCEPTION_VALUE, id );
	}

	[Fact]
	public void AOneShotIsRemovedOnceItsClipHasPlayed()
	{
		int originals = player_.transform.childCount;
		player_.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
		Assert.Equal( originals + 1, player_.transform.childCount );
		// 0.2 seconds outlasts the 0.1-second choice clip, so the extra child made by the one-shot
		// is gone by then.
		Engine.Run( 0.2f );
		Assert.Equal( originals, player_.transform.childCount );
	}

	private AudioSource FindSource_( int _id )
	{
		foreach( AudioElementScript element in player_.GetComponentsInChildren<AudioElementScript>() )
		{
			if( element.audioInstanceID == _id ) return element.audio;
		}
		return null;
	}
}
