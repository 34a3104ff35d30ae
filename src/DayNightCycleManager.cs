/*
 * Runs a 600-second cycle, 300 seconds of day and then 300 of night, from one clock: current_time
 * is Time.time minus ini_time. DayNightCycle advances that clock, AstroMovement reads it to turn
 * the sky pivot, and Update reads it to show the hour. At the start of each phase the loop snaps
 * the scene with setDay or setNight. Only within the first 15 seconds of a phase does it also
 * start changeToDay or changeToNight, which blend colours and lights. The public UpdateClimate
 * rolls the weather and the dark-area state for the current map cell. The clock is saved on pause
 * and quit and is reloaded in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DayNightCycleManager : MonoBehaviour 
{
	public delegate void OnDay();
	public delegate void OnNight();

	/// <summary>
	/// Raised at the start of every day phase, including the first one after a load; OnNightAction
	/// is raised the same way for night.
	/// </summary>
	public event OnDay OnDayAction;
	public event OnNight OnNightAction;

	public Color DAY_SKYBOX_GROUND;
	public Color DAY_SKYBOX_HORIZON;
	public Color NIGHT_SKYBOX_GROUND;
	public Color NIGHT_SKYBOX_HORIZON;
	public Color DAY2NIGHT_SKYBOX_HORIZON;
	public Color NIGHT2DAY_SKYBOX_HORIZON;
	public Color DAY_AMBIENT;
	public Color DAY_RAIN_AMBIENT;
	public Color NIGHT_AMBIENT;
	/// <summary>
	/// These fog colours are derived in Start from the horizon colours, so they hold their default
	/// value until Start has run.
	/// </summary>
	private Color FOG_NIGHT;
	private Color FOG_DAY;
	private Color FOG_DAY2NIGHT;
	private Color FOG_NIGHT2DAY;

	public Transform astro;
	public Light sun_light;
	public Light moon_light;
	public Material planet_mat;
	public GameObject clouds;
	public GameObject rain_light;
	public GameObject rain_heavy;
	public GameObject snow;
	public GameObject fog;
	public GameObject ember;
	public GameObject sun;
	public GameObject dark_sun;
	public Material clouds_material;
	public Material star_sky_material;
	public Material skybox;
	public Material skybox_dark;
	public Color skybox_ground_color;
	public Color skybox_horizon_color;
	
	/// <summary>
	/// Flipped at random by UpdateClimate; it selects the rain ambient by day and hides the stars
	/// by night.
	/// </summary>
	public bool b_rain;
	private bool b_cloud;

	public bool b_day = true;
	/// <summary>
	/// Day covers current_time 0 to 300 and night covers 300 to 600.
	/// </summary>
	private int DAY_DURATION = 300;
	private int NIGHT_DURATION = 300;
	/// <summary>
	/// The window at the start of each phase in which a blend coroutine may start; doAtQuitPause
	/// also keeps the saved time out of it.
	/// </summary>
	private float transitions_duration = 15;
	public float current_time;
	/// <summary>
	/// The Time.time at which the current cycle began; shifting it moves the clock forward or back.
	/// </summary>
	private float ini_time;
	private float ambient_light = 1;
	private int p_rain = 8;
	private int p_cloud = 6;

	/// <summary>
	/// When set, the running phase and any running blend end early; DayNightCycle clears it at the
	/// phase switch.
	/// </summary>
	public bool b_pass_time;

	public Transform moon_GO;
	public Transform sun_GO;

	/// <summary>
	/// Ensures that at most one blend coroutine starts per phase.
	/// </summary>
	private bool b_init_transition = false;

	// Use this for initialization
	void Awake () 
	{
		skybox.SetColor("_GroundColor", DAY_SKYBOX_GROUND);
		skybox.SetColor("_Horizon", DAY_SKYBOX_HORIZON);
		planet_mat.color = FOG_DAY;
		RenderSettings.fogColor = FOG_DAY;

		StartCoroutine( AstroMovement() );

		star_sky_material.color = new Color( 1, 1, 1, 0 );
	}

	private IEnumerator AstroMovement()
	{
		float DAY_CYCLE_DURATION = DAY_DURATION + NIGHT_DURATION;
		while(true)
		{
			// Example: at current_time 150 the pivot is at 90 degrees and at 300 it is at 180, so
			// the sun and moon swap sides each half cycle.
			astro.localEulerAngles = new Vector3( 0, 0, 360f * ( current_time / DAY_CYCLE_DURATION ) );
			// The sun and moon objects are hidden once their light intensity drops below 0.1, so
			// they follow the blends.
			if( moon_light.intensity < 0.1f )
			{	
				moon_GO.gameObject.SetActive( false );
			}
			else
			{
				moon_GO.gameObject.SetActive( true );
			}
			if( sun_light.intensity < 0.1f )
			{
				sun_GO.gameObject.SetActive( false );
			}
			else
			{
				sun_GO.gameObject.SetActive( true );
			}

			yield return new WaitForEndOfFrame();
		}
	}

	// Use this for initialization
	void Start ()
	{
        // Adding grey lightens the horizon colour; Color addition works per channel, alpha
        // included.
        FOG_DAY = DAY_SKYBOX_HORIZON + new Color( 0.2f, 0.2f, 0.2f );
		FOG_NIGHT = NIGHT_SKYBOX_HORIZON;
		FOG_DAY2NIGHT = DAY2NIGHT_SKYBOX_HORIZON + new Color( 0.2f, 0.2f, 0.2f );
		FOG_NIGHT2DAY = NIGHT2DAY_SKYBOX_HORIZON + new Color( 0.2f, 0.2f, 0.2f );

		current_time = float.Parse( AppPlayerPrefs.getValue( "climate_current_time", AppPlayerPrefs.PARAM_TYPE.INT ) );
		// Backdating ini_time makes Time.time - ini_time equal the loaded time, so the clock
		// resumes from there.
		ini_time = Time.time - current_time;
		
		// Snaps to the end state of the loaded phase; the loop then blends only if the time is
		// inside a phase's first 15 seconds.
		if( current_time < DAY_DURATION )
		{
			setDay();
		}
		else
		{
			setNight();
		}

		StartCoroutine( DayNightCycle() );
	}

	void Update()
	{
		// The cycle maps onto 24 hours shifted by 8, so the day starts at 8h. Example:
		// current_time 300 gives 12, shown as 20h; 450 gives 18, shown as 2h.
		int current_hour = (int)(24 *
								 ( current_time / ( DAY_DURATION + NIGHT_DURATION ) )
							 );
			
		if( current_hour < 16 )
		{
			current_hour += 8;
		}
		else
		{
			current_hour -= 16;
		}
		current_time_gui.text = current_hour.ToString() + "h";
	}

	public Text current_time_gui;

    private IEnumerator DayNightCycle()
	{
		while( true )
		{
			// A clock loaded in the night half goes straight on with the night, as Start set it.
			if( current_time < DAY_DURATION )
			{
				// Pass time
				b_day = true;
				MainActivity.getInstance().UpdateNightAfraid();
				b_init_transition = false;
				if( this.OnDayAction != null ) OnDayAction();

				while( current_time < DAY_DURATION )
				{
					current_time = Time.time - ini_time;

					// The blend can only start on a frame below 15 seconds, which after a load or a
					// cycle reset is the first frame.
					if( !b_init_transition && ( current_time < transitions_duration ) )
					{
						b_init_transition = true;
						StartCoroutine( changeToDay() );
					}
				
					if( b_pass_time )
					{
						// The extra yield leaves the flag set for one more frame, so a running blend
						// coroutine can see it.
						yield return new WaitForEndOfFrame();
						break;
					}

					yield return new WaitForEndOfFrame();
				}
			
				// Change to night
				b_pass_time = false;
				// Moves the clock to exactly the end of the day by shifting ini_time by DAY_DURATION -
				// current_time. Example: skipping at 120 backdates ini_time by 180, so current_time
				// reads 300; arriving naturally at 300.02 shifts it by -0.02.
				ini_time -= DAY_DURATION - current_time;
				current_time = Time.time - ini_time;
				setNight();
			}

			b_day = false;
			MainActivity.getInstance().UpdateNightAfraid();
			b_init_transition = false;
			if( this.OnNightAction != null ) OnNightAction();
			
			while( current_time < DAY_DURATION + NIGHT_DURATION )
			{
				current_time = Time.time - ini_time;
				
				// The night blend starts only if the first frame of the phase falls before 315.
				if( !b_init_transition && ( current_time < ( DAY_DURATION + transitions_duration ) ) )
				{
					b_init_transition = true;
					StartCoroutine( changeToNight() );
				}
				
				if( b_pass_time )
				{
					yield return new WaitForEndOfFrame();
					break;
				}
				
				yield return new WaitForEndOfFrame();
			}
			
			// Restart cycle
			b_pass_time = false;
			// With both durations at 300 the shift equals 600 - current_time, which snaps the
			// clock to the end of the cycle; skipping at 420, for example, backdates ini_time by
			// 180.
			ini_time -= NIGHT_DURATION - ( current_time - NIGHT_DURATION );
			current_time = Time.time - ini_time;
			setDay();

			// Rebases the clock to about 0, then starts a fresh coroutine for the next cycle and
			// ends this one; the low time then triggers changeToDay from the day state that setDay
			// just applied.
			current_time = current_time - ( DAY_DURATION + NIGHT_DURATION );
			ini_time = Time.time - current_time;

			StartCoroutine( DayNightCycle() );
			break;
		}
	}

	/// <summary>
	/// Three timed stages: 2 seconds towards the dusk horizon and fog, 5 seconds raising the moon
	/// to 0.7, then 2 seconds towards the night sky, fog and ambient while the sun fades and,
	/// without rain, the stars appear. The moon, sun and stars are snapped to their final values at
	/// the end.
	/// </summary>
	private IEnumerator changeToNight()
	{
		float ini_transition_time = Time.time;
		while( Time.time - ini_transition_time < 2 )
		{
			// Each frame closes a fraction speed * deltaTime of the remaining gap. Example at 60
			// fps: 0.8 / 60 is about 0.013 per frame, so over 2 seconds (120 frames) the colour
			// closes roughly 80% of the gap. The next stage therefore starts from a partly blended
			// value.
			skybox_horizon_color = Color.Lerp( skybox.GetColor("_Horizon"), DAY2NIGHT_SKYBOX_HORIZON, ( speed * Time.deltaTime ) );
			skybox.SetColor("_Horizon", skybox_horizon_color);
			RenderSettings.fogColor = Color.Lerp( RenderSettings.fogColor, FOG_DAY2NIGHT, ( speed * Time.deltaTime ) );
			planet_mat.color = RenderSettings.fogColor;

			if( b_pass_time )
			{
				break;
			}

			yield return new WaitForEndOfFrame();
		}
		
		ini_transition_time = Time.time;
		while( Time.time - ini_transition_time < 5 )
		{
			// At 20 times the rate, about 0.27 per frame at 60 fps, the moon nearly reaches 0.7
			// within a few dozen frames; the assignment after the loop makes it exact.
			moon_light.intensity = Mathf.Lerp( moon_light.intensity, 0.7f, ( speed * 20 * Time.deltaTime ) );

			if( b_pass_time )
			{
				break;
			}

			yield return new WaitForEndOfFrame();
		}
		moon_light.intensity = 0.7f;

		ini_transition_time = Time.time;
		while( Time.time - ini_transition_time < 2 )
		{
			skybox_ground_color = Color.Lerp( skybox.GetColor("_GroundColor"), NIGHT_SKYBOX_GROUND, ( speed * Time.deltaTime ) );
			skybox_horizon_color = Color.Lerp( skybox.GetColor("_Horizon"), NIGHT_SKYBOX_HORIZON, ( speed * Time.deltaTime ) );
			skybox.SetColor("_GroundColor", skybox_ground_color);
			skybox.SetColor("_Horizon", skybox_horizon_color);
			RenderSettings.fogColor = Color.Lerp( RenderSettings.fogColor, FOG_NIGHT, ( speed * Time.deltaTime ) );
			planet_mat.color = RenderSettings.fogColor;
			RenderSettings.ambientSkyColor = Color.Lerp( RenderSettings.ambientSkyColor, NIGHT_AMBIENT, ( speed * Time.deltaTime ) );
			sun_light.intensity = Mathf.Lerp( sun_light.intensity, 0, ( speed * 20 * Time.deltaTime ) );

			if( !b_rain )
			{
				star_sky_material.color = new Color( 1, 1, 1, Mathf.Lerp( star_sky_material.color.a, 1, ( speed * 2 * Time.deltaTime ) ) );
			}

			if( b_pass_time )
			{
				break;
			}

			yield return new WaitForEndOfFrame();
		}
		sun_light.intensity = 0;
		if( !b_rain )
		{
			star_sky_material.color = new Color( 1, 1, 1, 1 );
		}
	}

	/// <summary>
	/// Applies the night end state at once, with no blending; the stars stay hidden while it rains.
	/// </summary>
	private void setNight()
	{
		skybox.SetColor("_GroundColor", NIGHT_SKYBOX_GROUND);
		skybox.SetColor("_Horizon", NIGHT_SKYBOX_HORIZON);
		RenderSettings.fogColor = FOG_NIGHT;
		planet_mat.color = RenderSettings.fogColor;
		RenderSettings.ambientSkyColor = NIGHT_AMBIENT;
		sun_light.intensity = 0;
		moon_light.intensity = 0.7f;

		if( !b_rain )
		{
			star_sky_material.color = new Color( 1, 1, 1, 1 );
		}
	}

	/// <summary>
	/// Applies the day end state at once, choosing the rain or dry ambient; an active lantern is
	/// switched off through the GUI call.
	/// </summary>
	private void setDay()
	{
		skybox.SetColor("_GroundColor", DAY_SKYBOX_GROUND);
		skybox.SetColor("_Horizon", DAY_SKYBOX_HORIZON);
		if( MainActivity.getInstance().character.lantern.activeSelf )
		{
			MainActivity.getInstance().Main_GUI.toogleLantern();
		}
		RenderSettings.fogColor = FOG_DAY;
		planet_mat.color = RenderSettings.fogColor;
		if( b_rain )
		{
			RenderSettings.ambientSkyColor = DAY_RAIN_AMBIENT;
		}
		else
		{
			RenderSettings.ambientSkyColor = DAY_AMBIENT;
		}
		sun_light.intensity = 1;
		moon_light.intensity = 0;

		star_sky_material.color = new Color( 1, 1, 1, 0 );
	}

	/// <summary>
	/// The per-second fraction used by every blend, scaled by deltaTime each frame.
	/// </summary>
	private float speed = 0.8f;
	/// <summary>
	/// Three stages: 3 seconds towards the dawn horizon and fog, day ambient and sun while the moon
	/// and stars fade; 5 seconds of waiting; then the lantern is switched off and 3 seconds blend
	/// towards full day colours.
	/// </summary>
	private IEnumerator changeToDay()
	{
		float ini_transition_time = Time.time;
		while( Time.time - ini_transition_time < 3 )
		{
			if( b_rain )
			{
				RenderSettings.ambientSkyColor = Color.Lerp( RenderSettings.ambientSkyColor, DAY_RAIN_AMBIENT, ( speed * Time.deltaTime ) );
			}
			else
			{
				RenderSettings.ambientSkyColor = Color.Lerp( RenderSettings.ambientSkyColor, DAY_AMBIENT, ( speed * Time.deltaTime ) );
			}
			sun_light.intensity = Mathf.Lerp( sun_light.intensity, 1, ( speed * 20 * Time.deltaTime ) );
			moon_light.intensity = Mathf.Lerp( moon_light.intensity, 0, ( speed * 20 * Time.deltaTime ) );
			
			skybox_horizon_color = Color.Lerp( skybox.GetColor("_Horizon"), NIGHT2DAY_SKYBOX_HORIZON, ( speed * Time.deltaTime ) );
			skybox.SetColor("_Horizon", skybox_horizon_color);

			RenderSettings.fogColor = Color.Lerp( RenderSettings.fogColor, FOG_NIGHT2DAY, ( speed * Time.deltaTime ) );
			planet_mat.color = RenderSettings.fogColor;

			star_sky_material.color = new Color( 1, 1, 1, Mathf.Lerp( star_sky_material.color.a, 0, ( speed * 2 * Time.deltaTime ) ) );

			if( b_pass_time )
			{
				break;
			}

			yield return new WaitForEndOfFrame();
		}
		star_sky_material.color = new Color( 1, 1, 1, 0 );

		ini_transition_time = Time.time;

		while( Time.time - ini_transition_time < 5 )
		{
			if( b_pass_time )
			{
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		if( MainActivity.getInstance().character.lantern.activeSelf )
		{
			MainActivity.getInstance().Main_GUI.toogleLantern();
		}
		ini_transition_time = Time.time;

		while( Time.time - ini_transition_time < 3 )
		{
			skybox_ground_color = Color.Lerp( skybox.GetColor("_GroundColor"), DAY_SKYBOX_GROUND, ( speed * Time.deltaTime ) );
			skybox_horizon_color = Color.Lerp( skybox.GetColor("_Horizon"), DAY_SKYBOX_HORIZON, ( speed * Time.deltaTime ) );
			skybox.SetColor("_GroundColor", skybox_ground_color);
			skybox.SetColor("_Horizon", skybox_horizon_color);
			RenderSettings.fogColor = Color.Lerp( RenderSettings.fogColor, FOG_DAY, ( speed * Time.deltaTime ) );
			planet_mat.color = RenderSettings.fogColor;
			moon_light.intensity = Mathf.Lerp( moon_light.intensity, 0, ( speed * Time.deltaTime ) );

			if( b_pass_time )
			{
				break;
			}

			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Swaps in the dark skybox and effects; the fight theme starts only if it is not already
	/// playing, so repeated calls do not restart it.
	/// </summary>
	public void SetDark()
	{
		RenderSettings.skybox = skybox_dark;
		RenderSettings.ambientSkyColor = NIGHT_AMBIENT;
		rain_light.SetActive( true );
		sun.SetActive(false);
		fog.SetActive(true);
		dark_sun.SetActive(true);
		RenderSettings.fog = false;

		if( !SoundManagerActivity.getInstance().IsPlayingMusic( SoundManagerActivity.Fight_theme ) )
		{
			SoundManagerActivity.getInstance().PlayMusic( SoundManagerActivity.Fight_theme, 0, false, 0.5f );
		}
	}

	/// <summary>
	/// Reverses SetDark and picks the ambient from b_day and b_rain; rain_light is not touched here
	/// because UpdateClimate switches it off before calling either method.
	/// </summary>
	public void UnsetDark()
	{
		RenderSettings.skybox = skybox;
		sun.SetActive(true);
		fog.SetActive(false);
		dark_sun.SetActive(false);
		RenderSettings.fog = true;

		if( b_day )
		{
			if( b_rain )
			{
				RenderSettings.ambientSkyColor = DAY_RAIN_AMBIENT;
			}
			else
			{
				RenderSettings.ambientSkyColor = DAY_AMBIENT;
			}
		}
		else
		{
			RenderSettings.ambientSkyColor = NIGHT_AMBIENT;
		}

		if( SoundManagerActivity.getInstance().IsPlayingMusic( SoundManagerActivity.Fight_theme ) )
		{
			SoundManagerActivity.getInstance().StopMusic( SoundManagerActivity.Fight_theme, false );
		}
	}

	public void UpdateClimate()
	{
		// All weather objects are cleared first, so only the ones chosen below, or light rain from
		// SetDark, remain on.
		rain_heavy.SetActive(false);
		rain_light.SetActive(false);
		snow.SetActive(false);
		ember.SetActive(false);

		// These four cells always get the dark treatment; every other cell has it removed.
		if( MainActivity.getInstance().scenario_manager.current_cell == 41 ||
			MainActivity.getInstance().scenario_manager.current_cell == 52 ||
			MainActivity.getInstance().scenario_manager.current_cell == 53 ||
			MainActivity.getInstance().scenario_manager.current_cell == 54 
		  )
		{
			SetDark();
		}
		else
		{
			UnsetDark();
		}

		// Integer division groups the cells into zones of Params.WORLD_SIZE cells each.
		int zone = MainActivity.getInstance().scenario_manager.current_cell / Params.WORLD_SIZE;

		// Before the intro ends, only the dark state is applied and no weather is rolled.
		if( !MainActivity.getInstance().b_intro_end )
		{
			return;
		}

		// Range(0, 10) returns 0 to 9, so rain and clouds each flip with a 1 in 10 chance per
		// call.
		if( UnityEngine.Random.Range( 0, 10 ) == 0 )
		{
			b_rain = !b_rain;
		}
		if( UnityEngine.Random.Range( 0, 10 ) == 0 )
		{
			b_cloud = !b_cloud;
		}

		clouds.SetActive( b_cloud );
		// Applies the new rain state at once: by night the stars hide in rain, and by day the rain
		// ambient is chosen.
		if( !b_day )
		{
			if( b_rain )
			{
				star_sky_material.color = new Color( 1, 1, 1, 0 );
			}
			else
			{
				star_sky_material.color = new Color( 1, 1, 1, 1 );
			}
		}
		else
		{
			if( b_rain )
			{
				RenderSettings.ambientSkyColor = DAY_RAIN_AMBIENT;
			}
			else
			{
				RenderSettings.ambientSkyColor = DAY_AMBIENT;
			}
		}

		// < 2 -> Snow
		// >= 2 -> Rain
		if( zone < 10 && b_rain ) 			// chances to be raining
		{
			if( zone < 2 )
			{
				snow.SetActive( true );
			}
			else if( UnityEngine.Random.Range( 0, 5) == 0 )
			{
				rain_heavy.SetActive( true );
			}
			else
			{
				rain_light.SetActive( true );
			}
		}
		else if( zone >= 10 )
		{
			ember.SetActive( true );
		}
	}

	void OnApplicationQuit()
	{
		doAtQuitPause();
	}

	/// <summary>
	/// Pausing saves the clock but leaves the materials as they are.
	/// </summary>
	void OnApplicationPause( bool b_pause )
	{
		if( b_pause )
		{
			doAtQuitPause(false);
		}
	}

	/// <summary>
	/// A time inside the first 15 seconds of a phase is moved just past that window, so after
	/// reload the loop starts no blend over the state Start already snapped. Example: quitting at
	/// 308 saves 315, and 120.7 is saved as 120.
	/// </summary>
	private void doAtQuitPause( bool b_materials = true )
	{
		if( current_time < transitions_duration )
		{
			current_time = transitions_duration;
		}
		else if( current_time > DAY_DURATION && current_time < ( DAY_DURATION + transitions_duration ) )
		{
			current_time = DAY_DURATION + transitions_duration;
		}

		AppPlayerPrefs.recordValue( "climate_current_time", ( (int)current_time ).ToString(), AppPlayerPrefs.PARAM_TYPE.INT );

		// On quit, the skybox, planet material and fog are reset to their day colours.
		if( b_materials )
		{
			skybox.SetColor("_GroundColor", DAY_SKYBOX_GROUND);
			skybox.SetColor("_Horizon", DAY_SKYBOX_HORIZON);
			planet_mat.color = FOG_DAY;
			RenderSettings.fogColor = FOG_DAY;
		}
	}
}
