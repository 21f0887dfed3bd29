/*
 * Central audio controller that other scripts reach through the static obj reference to play
 * background music on the first music source and effects on four effect sources plus a motion
 * source. Two static flags gate playback: while ismutesound or ismutemusic is set, most play and
 * stop calls return without touching a source. The Enable and Disable methods switch these flags
 * together with each source's enabled and mute state. Clip arrays are indexed by the caller, and
 * an index at or past an array's length plays nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour {
	
	public AudioSource[] MUSICSOURCE; 
	public AudioSource SORUCE1;
	public AudioSource SOURCE2;
	public AudioSource SOURCE3;
	public AudioSource SOURCE4;
	public AudioSource playerMotionSource;

	public AudioClip[] source1clips= new AudioClip[0];
	public AudioClip[] source2clips= new AudioClip[0];
	public AudioClip[] source3clips= new AudioClip[0];
	public AudioClip[] source4clips= new AudioClip[0];

	public AudioClip[] bg_music_clip;

	public bool PlayMusicDefault=true;
	public bool PlayMusicLoop=true;

	public static bool ismutemusic=false;
	public static bool ismutesound;

	/// <summary>
	/// Assigned in Awake, so it points at whichever instance woke most recently.
	/// </summary>
	public static SoundManager obj;
	public float bgMusicDelay;

	public delegate void musicStatus();

	void Awake(){
		obj = this;

		int musicStats = PlayerPrefs.GetInt("Music",1);
		Debug.Log(" ismutemusic" + ismutemusic + " musicStats" + musicStats);

		// Music at scene load depends on PlayMusicDefault and the inspector loop and delay, and
		// PlayBgM skips it if music was muted earlier, since the static flag keeps its value
		// across scene loads.
		if (PlayMusicDefault)
			PlayBgM (PlayMusicLoop, bgMusicDelay);
	}


	public void EnableSounds(){
		// Each source is null-checked so slots left empty in the inspector are simply passed over.
		ismutesound=false;
		if(SORUCE1){
			SORUCE1.enabled=true;
		
		}
		if(SOURCE2){
			SOURCE2.enabled=true;
       }
		if(SOURCE3){
			SOURCE3.enabled=true;
		}
		if(SOURCE4){
			SOURCE4.enabled=true;
		}
		if (playerMotionSource) {
			playerMotionSource.enabled = true;
		}
		if(SORUCE1){
			SORUCE1.mute=false;
		}
		if(SOURCE2){
			SOURCE2.mute=false;
		}
		if(SOURCE3){
			SOURCE3.mute=false;
		}
		if(SOURCE4){
			SOURCE4.mute=false;
		}
		if (playerMotionSource) {
			playerMotionSource.mute = false;
		}
	}
	public void DisableSounds(){
		// Setting the flag makes later effect play and stop calls do nothing; every assigned
		// effect source is then disabled and muted.
		ismutesound=true;

		if(SORUCE1){
			SORUCE1.enabled=false;
		
		}
		if(SOURCE2){
			SOURCE2.enabled=false;
		}
		if(SOURCE3){
			SOURCE3.enabled=false;
		}
		if(SOURCE4){
			SOURCE4.enabled=false;
		}

		if (playerMotionSource) {
			playerMotionSource.enabled = false;
		}
		

		if(SORUCE1){
			SORUCE1.mute=true;		

		}
		if(SOURCE2){
			SOURCE2.mute=true;
		}
		if(SOURCE3){
			SOURCE3.mute=true;
		}
		if(SOURCE4){
			SOURCE4.mute=true;
		}
		if(playerMotionSource){
			playerMotionSource.mute=true;
		}
	}

   public void EnableMusic(){
		for (int i = 0; i < MUSICSOURCE.Length; i++) {
			MUSICSOURCE [i].enabled = true;
			MUSICSOURCE [i].mute = false;
		}
		// The flag is cleared before PlayBgM, which would otherwise skip playback.
		ismutemusic = false;
		PlayBgM (true,0f);
		print ("EnableMusic");

	}
	public void DisableMusic(){
		print ("DisableMusic");
		ismutemusic = true;
		for (int i = 0; i < MUSICSOURCE.Length; i++) {			
			MUSICSOURCE [i].enabled = false;
			MUSICSOURCE [i].mute = true;
		}
	}

	/// <summary>
	/// Uses only MUSICSOURCE[0] and bg_music_clip[0]; PlayDelayed starts the clip from its
	/// beginning after _delay seconds.
	/// </summary>
	public void PlayBgM(bool sloop,float _delay=0f){
		if(!ismutemusic){
			MUSICSOURCE[0].clip=bg_music_clip[0]; 
			MUSICSOURCE[0].loop=sloop;
			MUSICSOURCE[0].GetComponent<AudioSource>().PlayDelayed (_delay);
		}
	}

	public void PlayBgOf(int clipIndex,bool needLoop=true,float _delay=0f){
		
		// A null slot leaves the current music unchanged.
		if(bg_music_clip[clipIndex]==null){
			return;	
		}
		if(!ismutemusic){
			MUSICSOURCE[0].clip= bg_music_clip[clipIndex]; 
			MUSICSOURCE[0].loop = needLoop;
			MUSICSOURCE[0].GetComponent<AudioSource>().PlayDelayed (_delay);
		}
	}

	/// <summary>
	/// Unlike the play methods, this pauses whichever music source the index names.
	/// </summary>
	public void PauseBgOf(int sourceIndex){
		
		Debug.Log("PlayBgOf"+sourceIndex);

		if(!ismutemusic){
			MUSICSOURCE[sourceIndex].GetComponent<AudioSource>().Pause();
		}
	}

	public void StopBgM(){
		Debug.Log("StopBgM");
		if(!ismutemusic){
			MUSICSOURCE[0].Stop ();
		}
	}
		
	/// <summary>
	/// For example, with three clips, index 3 returns without playing.
	/// </summary>
	public void PlaySource1Clip(int clipindex, float delayy){	
		if(clipindex >= source1clips.Length){
			return;		
		}
		if(!ismutesound){
			SORUCE1.clip=source1clips[clipindex];
			SORUCE1.PlayDelayed (delayy);
		}
	}
	public void PlaySource2Clip(int clipindex, float delayy){	
		if(clipindex > source2clips.Length){
			return;		
		}
		// This second bound test excludes clipindex equal to source2clips.Length, which the first
		// test lets through.
		if(!ismutesound && clipindex < source2clips.Length){
			
			SOURCE2.clip=source2clips[clipindex];
			SOURCE2.PlayDelayed (delayy);
		}
	}
	public void PlaySource3Clip(int clipindex, float delayy,string Empty=" no char sound"){	
		if(clipindex >= source3clips.Length){
			return;		
		}
		if(!ismutesound){
			SOURCE3.clip=source3clips[clipindex];
			SOURCE3.PlayDelayed (delayy);
		}
	}
	public void PlaySource4Clip(int clipindex, float delayy,bool needLoop=false){	
		if(clipindex >= source4clips.Length){
			return;		
		}
		// A request while SOURCE4 is still playing is dropped; loop is set after PlayDelayed and
		// applies to the clip just scheduled.
		if(!ismutesound && !SOURCE4.isPlaying){
			SOURCE4.clip=source4clips[clipindex];
			SOURCE4.PlayDelayed (delayy);
			SOURCE4.loop = needLoop;
		}
	}
	public void playButtonSound(int clipindex)
	{
		if(clipindex >= source1clips.Length)
		{
			return;
		}
		if(!ismutesound){
			SORUCE1.clip=source1clips[clipindex];
			SORUCE1.PlayDelayed (0);
		}
	}
	public void PlayPlayerMotionSound(){
		// The isPlaying check lets this be called repeatedly without restarting the clip, and the
		// mute flag is not consulted.
		if (!playerMotionSource.isPlaying) {
			playerMotionSource.Play ();
		}
	}

	public void StopPlayerMotionSound(){
		if (playerMotionSource.isPlaying) {
			playerMotionSource.Stop ();
		}
	}

	public void setPitch(float _pitch){
		SOURCE4.pitch = _pitch;
	}
	public void stopBikeSound(){
		if(!ismutesound){

			SOURCE4.Stop();
		}
	}
	public void StopSource2()
	{
		if(!ismutesound){			
			SOURCE2.Stop ();
		}
	}
	/// <summary>
	/// Stops any given source, but only while effects are not muted.
	/// </summary>
	public void StopSource(AudioSource _as)
	{
		if(!ismutesound){			
			_as.Stop ();
		}
	}
	public bool IsSource2Playing(){
		return SOURCE2.isPlaying;
	}
	public bool IsSourcePlaying(AudioSource _As){
			return _As.isPlaying;
	}
}
