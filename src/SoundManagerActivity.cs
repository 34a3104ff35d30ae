/*
 * A singleton Unity component that loads the game's music and effect clips from Resources into
 * static fields and plays them through a pool of AudioSources on its own GameObject. getInstance
 * creates the object on first use, and Awake then adds ten effect channels and two music channels
 * and loads every clip. Effects go to the first idle effect channel. Music crossfades between the
 * two music channels, and the fading flags are shared by the fade coroutines and
 * PlayMusicCoroutine. Two mute flags, read by PlaySound, PlayMusic and Update, silence effects and
 * music separately.
 */
using UnityEngine;
using System.Collections;

public class SoundManagerActivity : Activity {

	//Songs
	public static AudioClip Main_theme;
	public static AudioClip Ankora_day_theme;
	public static AudioClip Ankora_night_theme;
	public static AudioClip Anks_theme;
	public static AudioClip Rainy_day_theme;
	public static AudioClip Fight_theme;
	public static AudioClip Mun_theme;
	
	//FX
	public static AudioClip day_ambient;
	public static AudioClip night_ambient;
	public static AudioClip take_water;
	public static AudioClip open_door;
	public static AudioClip pick;
	public static AudioClip fishing;
	public static AudioClip fish_reel;
	public static AudioClip box_break;
	public static AudioClip alert;
	public static AudioClip alert_bad;
	public static AudioClip drink;
	public static AudioClip eat;
	public static AudioClip big_explosion;
	public static AudioClip spaceship;
	public static AudioClip chest_open;
	public static AudioClip arrow_throw;
	public static AudioClip structure_break;
	public static AudioClip build;
	public static AudioClip step1;
	public static AudioClip step2;
	public static AudioClip bubbles;
	public static AudioClip coin_increase;
	public static AudioClip coin_remove;
	public static AudioClip create_material;
	public static AudioClip create_tool;
	public static AudioClip create_potion;
	public static AudioClip cook;
	public static AudioClip drum;
	public static AudioClip frog;
	public static AudioClip pick_rock;
	public static AudioClip rock_drop;
	public static AudioClip hoe;
	public static AudioClip dig;
	public static AudioClip end_dig;
	public static AudioClip saw;
	public static AudioClip magic_effect;
	public static AudioClip magic_spell;
	public static AudioClip inventory_open;
	public static AudioClip lantern;
	public static AudioClip book;
	public static AudioClip explorer_device;
	public static AudioClip enemy_notify;
	public static AudioClip end_build;
	public static AudioClip impact;
	public static AudioClip mouse;
	public static AudioClip pig;
	public static AudioClip duck;
	public static AudioClip rabbit;
	public static AudioClip forge;
	public static AudioClip sword;
	public static AudioClip click;
	public static AudioClip bell;

	// Mun sounds
	public static AudioClip attack;
	public static AudioClip death;
	public static AudioClip effort;
	public static AudioClip effort2;
	public static AudioClip effort3;
	public static AudioClip hello;
	public static AudioClip hit1;
	public static AudioClip hit2;
	public static AudioClip hit3;
	public static AudioClip laugh;
	public static AudioClip no;
	public static AudioClip sleep;
	public static AudioClip sorrow;
	public static AudioClip suprise;
	public static AudioClip attack2;
	public static AudioClip fear;
	public static AudioClip disagree;

	/// <summary>
	/// Caps effects at ten at a time; when all ten are busy, a new effect request is dropped rather
	/// than queued.
	/// </summary>
	protected const int channelNumber = 10;
	/// <summary>
	/// The array starts with null entries until Awake fills it, so touching channels before Awake
	/// throws.
	/// </summary>
	public AudioSource[] channels = new AudioSource[channelNumber];
	public AudioSource channelMusic1, channelMusic2;
	
	/// <summary>
	/// Each flag is true only while a fade coroutine runs on the matching music channel;
	/// PlayMusicCoroutine reads them to detect an unfinished crossfade.
	/// </summary>
	protected bool fading_channel1 = false;
	protected bool fading_channel2 = false;

	public bool b_music_muted = false;
	public bool b_sounds_muted = false;

	/// <summary>
	/// Stays true for half a second after Awake, and PlaySound drops every request made in that
	/// window.
	/// </summary>
	private bool ini_wait = true;

	protected static SoundManagerActivity _instance;
	/// <summary>
	/// Creates the GameObject and component lazily on the first call. Unity's overloaded null check
	/// also treats a destroyed instance as null, so a new one is built in that case.
	/// </summary>
	public static SoundManagerActivity getInstance() {
		if (_instance == null) {
			GameObject sound_manager_activity = new GameObject("SoundManagerActivity");
			_instance = sound_manager_activity.AddComponent<SoundManagerActivity>();
			// The instance is registered with the ActivityManager, placed in the activities group,
			// and added to its exception list, in that order, before being returned.
			ActivityManager.getInstance().register(_instance);
			Activity.moveToActivitiesGroup(_instance);
			ActivityManager.getInstance().addActivityToExceptionList(_instance);
		}
		
		return _instance;
	}

	protected virtual void Awake() {
		
		// Each effect channel is a separate AudioSource on this same GameObject, so all of them
		// share its position.
		for (int c = 0; c < channelNumber; c++) {
			this.channels[c] = base.gameObject.AddComponent<AudioSource> ();
			this.ConfigureChannel (this.channels [c]);
		}

		// The two music channels are added after the effect channels and get the same distance
		// settings.
		this.channelMusic1 = base.gameObject.AddComponent<AudioSource> ();
		this.ConfigureChannel (this.channelMusic1);
		this.channelMusic2 = base.gameObject.AddComponent<AudioSource> ();
		this.ConfigureChannel (this.channelMusic2);

		//Songs
		Main_theme = (AudioClip)Resources.Load("Sound/music/Main_theme");
		Ankora_day_theme = (AudioClip)Resources.Load("Sound/music/Ankora_day_theme");
		Ankora_night_theme = (AudioClip)Resources.Load("Sound/music/Ankora_night_theme");
		Anks_theme = (AudioClip)Resources.Load("Sound/music/Anks_theme");
		Rainy_day_theme = (AudioClip)Resources.Load("Sound/music/Rainy_day_theme");
		Fight_theme = (AudioClip)Resources.Load("Sound/music/Fight_theme");
		Mun_theme = (AudioClip)Resources.Load ("Sound/music/Mun_theme");

		//FX
		day_ambient = (AudioClip)Resources.Load("Sound/fx/day_ambient");
		night_ambient = (AudioClip)Resources.Load("Sound/fx/night_ambient");
		take_water = (AudioClip)Resources.Load("Sound/fx/take_water");
		open_door = (AudioClip)Resources.Load("Sound/fx/open_door");
		pick = (AudioClip)Resources.Load("Sound/fx/pick");
		fishing = (AudioClip)Resources.Load("Sound/fx/fishing");
		fish_reel = (AudioClip)Resources.Load("Sound/fx/fish_reel");
		box_break = (AudioClip)Resources.Load("Sound/fx/box_break");
		alert = (AudioClip)Resources.Load("Sound/fx/alert");
		alert_bad = (AudioClip)Resources.Load("Sound/fx/alert_bad");
		drink = (AudioClip)Resources.Load("Sound/fx/drink");
		eat = (AudioClip)Resources.Load("Sound/fx/eat");
		big_explosion = (AudioClip)Resources.Load("Sound/fx/explosion1");
		spaceship = (AudioClip)Resources.Load("Sound/fx/spaceship1");
		chest_open = (AudioClip)Resources.Load("Sound/fx/chest_open");
		arrow_throw = (AudioClip)Resources.Load("Sound/fx/arrow_throw");	
		structure_break = (AudioClip)Resources.Load("Sound/fx/structure_break");	
		build = (AudioClip)Resources.Load("Sound/fx/build");	
		step1 = (AudioClip)Resources.Load("Sound/fx/step1");	
		step2 = (AudioClip)Resources.Load("Sound/fx/step2");	
		bubbles = (AudioClip)Resources.Load("Sound/fx/bubbles");	
		coin_increase = (AudioClip)Resources.Load("Sound/fx/coin_increase");	
		coin_remove = (AudioClip)Resources.Load("Sound/fx/coin_remove");	
		create_material = (AudioClip)Resources.Load("Sound/fx/create_material");	
		create_tool = (AudioClip)Resources.Load("Sound/fx/create_tool");	
		create_potion = (AudioClip)Resources.Load("Sound/fx/create_potion");	
		cook = (AudioClip)Resources.Load("Sound/fx/cook");	
		drum = (AudioClip)Resources.Load("Sound/fx/drum");	
		frog = (AudioClip)Resources.Load("Sound/fx/frog");	
		pick_rock = (AudioClip)Resources.Load("Sound/fx/pick_rock");	
		rock_drop = (AudioClip)Resources.Load("Sound/fx/rock_drop");	
		hoe = (AudioClip)Resources.Load("Sound/fx/hoe");	
		dig = (AudioClip)Resources.Load("Sound/fx/dig");	
		end_dig = (AudioClip)Resources.Load("Sound/fx/end_dig");	
		saw = (AudioClip)Resources.Load("Sound/fx/saw");	
		magic_effect = (AudioClip)Resources.Load("Sound/fx/magic_effect");
		magic_spell = (AudioClip)Resources.Load("Sound/fx/magic_spell");
		inventory_open = (AudioClip)Resources.Load("Sound/fx/inventory_open");
		lantern = (AudioClip)Resources.Load("Sound/fx/lantern");
		book = (AudioClip)Resources.Load("Sound/fx/book");
		explorer_device = (AudioClip)Resources.Load("Sound/fx/explorer_device");
		enemy_notify = (AudioClip)Resources.Load("Sound/fx/enemy_notify2");
		end_build = (AudioClip)Resources.Load("Sound/fx/end_build");
		impact = (AudioClip)Resources.Load("Sound/fx/impact");
		forge = (AudioClip)Resources.Load("Sound/fx/forge");
		sword = (AudioClip)Resources.Load("Sound/fx/sword2");
		click = (AudioClip)Resources.Load("Sound/fx/click");
		bell = (AudioClip)Resources.Load("Sound/fx/bell");
		mouse = (AudioClip)Resources.Load("Sound/fx/mouse");
		pig = (AudioClip)Resources.Load("Sound/fx/pig");
		duck = (AudioClip)Resources.Load("Sound/fx/duck");
		rabbit = (AudioClip)Resources.Load("Sound/fx/rabbit");
		
		//Mun
		attack = (AudioClip)Resources.Load("Sound/fx/Mun/attack");
		death = (AudioClip)Resources.Load("Sound/fx/Mun/death");
		effort = (AudioClip)Resources.Load("Sound/fx/Mun/effort");
		effort2 = (AudioClip)Resources.Load("Sound/fx/Mun/effort2");
		effort3 = (AudioClip)Resources.Load("Sound/fx/Mun/effort3");
		hello = (AudioClip)Resources.Load("Sound/fx/Mun/hello");
		hit1 = (AudioClip)Resources.Load("Sound/fx/Mun/hit1");
		hit2 = (AudioClip)Resources.Load("Sound/fx/Mun/hit2");
		hit3 = (AudioClip)Resources.Load("Sound/fx/Mun/hit3");
		laugh = (AudioClip)Resources.Load("Sound/fx/Mun/laugh");
		no = (AudioClip)Resources.Load("Sound/fx/Mun/no");
		sleep = (AudioClip)Resources.Load("Sound/fx/Mun/sleep");
		sorrow = (AudioClip)Resources.Load("Sound/fx/Mun/sorrow");
		suprise = (AudioClip)Resources.Load("Sound/fx/Mun/suprise");
		attack2 = (AudioClip)Resources.Load("Sound/fx/Mun/attack2");
		fear = (AudioClip)Resources.Load("Sound/fx/Mun/fear");
		disagree = (AudioClip)Resources.Load("Sound/fx/Mun/disagree");

		// Ends the startup window that suppresses early PlaySound calls.
		this.StartCoroutine (endIniWait());
	}
	
	IEnumerator endIniWait() {
		// WaitForSeconds counts scaled time, so with Time.timeScale at zero the window does not
		// close.
		yield return new WaitForSeconds(0.5f);
		this.ini_wait = false;
	}

	//inherits from Activity
	public override bool init () {
		if(!base.init()){
			return false;
		}
		// The state is set only when the base init succeeds; a failed base call leaves it
		// unchanged.
		setState = Activity.State.OPENED;
		return true;
	}
	
	//inherits from Activity
	public override bool finish () {
		if(!base.finish()){
			return false;
		}
		setState = Activity.State.CLOSED;
		return true;
	}
	
	/// <summary>
	/// Waits the delay first and only then scans for an idle channel, so the choice reflects which
	/// channels are free at play time. Channels are tried in index order starting at 0.
	/// </summary>
	protected IEnumerator PlaySoundCoroutine(AudioClip audioClip, float delay = 0.0f, bool loop = false, float volume = 1.0f) {
		yield return new WaitForSeconds(delay);
		
		bool b_found_channel = false;
		for(int c = 0; c < channelNumber; c++) 
		{  
			if (!this.channels [c].isPlaying) 
			{
				this.channels[c].volume = volume;
				this.channels [c].clip = audioClip;
				this.channels [c].loop = loop;
				this.channels [c].Play();       	
				b_found_channel = true;
				break;
			}
		}
	}
	
	/// <summary>
	/// Crossfades by putting the new clip on whichever music channel is idle, preferring channel 1.
	/// For example, with A playing on channel 1, PlayMusic(B) puts B on channel 2, fading it in to
	/// the requested volume while channel 1 fades out from its current volume.
	/// </summary>
	protected IEnumerator PlayMusicCoroutine(AudioClip audioClip, float delay = 0.0f, bool loop = false, float volume = 1.0f) {		
		yield return new WaitForSeconds(delay);
		//play the music with a fade out on the older and fade in on the newer
		// if we are in the middle of fading, stop everything
		if (this.fading_channel1 || this.fading_channel2) { this.StopAllCoroutines (); this.fading_channel1 = this.fading_channel2 = false; }
		if (!this.channelMusic1.isPlaying) {
			this.channelMusic1.clip = audioClip;
			this.channelMusic1.loop = loop;
			this.StartCoroutine (this.fadeInSound (this.channelMusic1, volume));
			if (this.channelMusic2.isPlaying){
				// Passing the current volume keeps the outgoing track from jumping to full before
				// it fades.
				this.StartCoroutine (this.fadeOutSound (this.channelMusic2, this.channelMusic2.volume)); }
		} else {
			this.channelMusic2.clip = audioClip;
			this.channelMusic2.loop = loop;
			this.StartCoroutine (this.fadeInSound (this.channelMusic2, volume));
			if (this.channelMusic1.isPlaying){
				this.StartCoroutine (this.fadeOutSound (this.channelMusic1, this.channelMusic1.volume)); }
		}
	}
	
	/// <summary>
	/// Under linear rolloff, a source stays at full volume within 500 units of the listener
	/// whenever distance attenuation applies.
	/// </summary>
	protected void ConfigureChannel(AudioSource source) {
		source.rolloffMode = AudioRolloffMode.Linear;
		source.minDistance = 500.0f;
	}
	
	public void PlaySound (AudioClip audioClip, float delay = 0.0f, bool loop = false, float volume = 1.0f) {

		// A muted effect still plays at volume zero, so it takes up a channel until it ends.
		if (this.b_sounds_muted) { volume = 0.0f; }
		// The startup check happens at call time, before the delay.
		if (!this.ini_wait) { this.StartCoroutine(PlaySoundCoroutine(audioClip, delay, loop, volume)); }
	}
	
	/// <summary>
	/// With stopOnlyFirst, only the lowest-indexed channel playing the clip is stopped.
	/// </summary>
	public void StopSound (AudioClip audioClip, bool stopOnlyFirst = true){
		for (int c = 0; c < channelNumber; c++) 
		{  
			if (this.channels[c].isPlaying && this.channels[c].clip == audioClip) 
			{
				this.channels [c].Stop();
				if (stopOnlyFirst) {break;}
			}
		}
	}
	
	/// <summary>
	/// A muted request still starts the track at volume zero, so MuteMusic(false) can later make it
	/// audible.
	/// </summary>
	public void PlayMusic (AudioClip audioClip, float delay = 0.0f, bool loop = false, float volume = 0.5f) {
		if (this.b_music_muted) { volume = 0.0f; }
		this.StartCoroutine(PlayMusicCoroutine(audioClip, delay, loop, volume));
	}
	
	/// <summary>
	/// Channel 1 is checked first; if it matches, channel 2 is left alone even if it plays the same
	/// clip.
	/// </summary>
	public void StopMusic (AudioClip audioClip, bool fadeOut = false) {
		if (this.channelMusic1.isPlaying && this.channelMusic1.clip == audioClip) {
			if(fadeOut) { this.StartCoroutine (this.fadeOutSound (this.channelMusic1, this.channelMusic1.volume)); }
			else { this.channelMusic1.Stop();}		
		}
		else if (this.channelMusic2.isPlaying && this.channelMusic2.clip == audioClip) {
			if (fadeOut) { this.StartCoroutine (this.fadeOutSound (this.channelMusic2, this.channelMusic2.volume)); }
			else { this.channelMusic2.Stop();}
		}
	}
	
	public bool IsPlayingMusic (AudioClip audioClip) {
		if (this.channelMusic1.isPlaying && this.channelMusic1.clip == audioClip)
			return true;
		if (this.channelMusic2.isPlaying && this.channelMusic2.clip == audioClip)
			return true;
		return false;
	}
	
	/// <summary>
	/// Compares clips by reference across all ten effect channels.
	/// </summary>
	public bool IsPlayingSound (AudioClip audioClip){
		for (int c = 0; c < channelNumber; c++){
			if (this.channels[c].isPlaying && this.channels[c].clip == audioClip){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The loop does not break, so the last match, the highest index, is the one faded.
	/// </summary>
	public void StartSoundFadeOut (AudioClip clip) {
		AudioSource chan = null;
		for (int c = 0; c < channelNumber; c++){
			if (this.channels[c].isPlaying && this.channels[c].clip == clip){
				chan = this.channels[c];
			}
		}
		if (chan != null) { this.StartCoroutine (fadeOutSound (chan, chan.volume)); }
	}
	
	/// <summary>
	/// The default start of 1.0 sets the channel to full volume before the fade begins, whatever it
	/// was playing at. Callers pass the channel's current volume to avoid this jump.
	/// </summary>
	public IEnumerator fadeOutSound (AudioSource channel, float startVolume = 1.0f) {
		// Only the music channels set a flag; effect channels fade without one.
		if (channel == this.channelMusic1) { this.fading_channel1 = true; }
		else if (channel == this.channelMusic2) { this.fading_channel2 = true; }
		//fade out volume
		channel.volume = startVolume;
		while (channel.volume > 0.0f) {
			// Drops 1.5 volume units per second, so a fade from 0.5 takes about a third of a
			// second and one from 1.0 about two thirds.
			channel.volume -= Time.deltaTime * 1.5f;
			if (channel.volume <= 0.0f) {
				channel.volume = 0.0f;
			}
			// Advances one step per rendered frame, which ties the fade length to real time
			// through deltaTime.
			yield return new WaitForEndOfFrame();
		}
		// The channel is stopped only once its volume reaches zero, so a fade that is interrupted
		// leaves it playing.
		channel.Stop();
		if (channel == this.channelMusic1) { this.fading_channel1 = false; }
		else if (channel == this.channelMusic2) { this.fading_channel2 = false; }
	}
	
	/// <summary>
	/// Rises 1 volume unit per second, so reaching 0.5 takes half a second. With endVolume 0, as
	/// when music is muted, the loop never runs and the track plays silently.
	/// </summary>
	IEnumerator fadeInSound (AudioSource channel, float endVolume = 1.0f) {
		if (channel == this.channelMusic1) { this.fading_channel1 = true; }
		else if (channel == this.channelMusic2) { this.fading_channel2 = true; }
		channel.volume = 0.0f;
		// Play restarts the assigned clip from its beginning.
		channel.Play ();
		//fade in volume
		while (channel.volume < endVolume) {
			channel.volume += Time.deltaTime;
			if (channel.volume >= endVolume) {
				channel.volume = endVolume;
			}
			yield return new WaitForEndOfFrame();
		}
		if (channel == this.channelMusic1) { this.fading_channel1 = false; }
		else if (channel == this.channelMusic2) { this.fading_channel2 = false; }
	}

	/// <summary>
	/// Changes the global listener volume, which affects every AudioSource and is independent of
	/// the two mute flags.
	/// </summary>
	public void Mute (bool mute) {
		if (mute){
			AudioListener.volume = 0.0f;
		} else {
			AudioListener.volume = 1.0f;
		}
	}
	
	/// <summary>
	/// Unmuting sets both channels to 0.5, whatever volume the track was requested at and even on
	/// an idle channel.
	/// </summary>
	public void MuteMusic (bool mute) {
		if (mute){
			this.channelMusic1.volume = 0.0f;
			this.channelMusic2.volume = 0.0f;
		} else {
			this.channelMusic1.volume = 0.5f;
			this.channelMusic2.volume = 0.5f;
		}
		this.b_music_muted = mute;
	}
	
	/// <summary>
	/// Muting stops the effects already playing; later PlaySound calls still run, but at volume
	/// zero.
	/// </summary>
	public void MuteSounds (bool mute) {
		if (mute) {
			StopAllSounds();
		}
		this.b_sounds_muted = mute;
	}
	
	public void StopAllSounds () {
		for (int c = 0; c < channelNumber; c++) {
			this.channels[c].Stop();
		}
	}
	
	public void StopAllMusic () {
		this.channelMusic1.Stop();
		this.channelMusic2.Stop();
	}

	// Update is called once per frame
	void Update () {
		// While music is muted, this forces both music channels to zero every frame, overriding
		// volumes set by fades or callers.
		if (this.b_music_muted) {
			this.channelMusic1.volume = 0.0f;
			this.channelMusic2.volume = 0.0f;
		}
	}
}
