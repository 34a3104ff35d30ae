/*
 * Runs the title screen: it restores the stored language, quality and music settings, then a
 * coroutine loads the menu scene asynchronously while stretching a loading bar, and fades the
 * title and bar out and the menu in once loading is done. Public button handlers swap the main
 * menu panel with the options, language or credits panels and flip settings kept in AppPlayerPrefs
 * as "1"/"0" strings. StartButton fades everything out and destroys the title hierarchy two
 * seconds later. MainActivity's b_ini_menu flag is true only between the end of loading and that
 * destruction.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class MainLoadScene : MonoBehaviour
{
    /// <summary>
    /// Load percentage from 0 to 100, rewritten every frame of the loading loop.
    /// </summary>
    private int progress;
    public RectTransform loading_bar;
    public CanvasGroup title_canvas_group;
    public CanvasGroup bar_canvas_group;
    public CanvasGroup main_title_canvas_group;
    public CanvasGroup degradado_canvas_group;
    public CanvasGroup menu_canvas_group;
    public CanvasGroup arco_canvas_group;
    public CanvasGroup Deiland_canvas_group;
    public GameObject MainTitle_GO;

    public GameObject credits_canvas_group, language_canvas_group, options_canvas_group, main_menu_canvas_group;
    public GameObject reset_GO;

    //For China
    public GameObject u77_btn;

    public Text start, options, language, credits, music, hight_quality, reset;
    public Text options_title, language_title, credits_title, translate_collaboration, yes_text, no_text, reset_description_text, deiland_text, help_text;

    public RectTransform flag1, flag2, flag3, flag4, flag5, flag6, flag7, flag8, flag9, flag10, flag11, flag12;
    public RectTransform selected_flag;

    public Image quality_icon, music_icon;
    public Sprite toogle_off, toogle_on;

    //For PS4
    public GameObject ps4_Banner;

    void Awake()
    {
        // Keeps the device screen from dimming while loading and on the title screen.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Start()
    {
        // Only when no language is stored does the detected system language apply; after that the
        // stored choice wins.
        if (AppPlayerPrefs.language == string.Empty)
        {
            AppPlayerPrefs.language = Language.CurrentLanguage().ToString();
        }
        // Must run before LoadScene switches scenes, or the title objects would be unloaded with
        // the old scene.
        DontDestroyOnLoad(MainTitle_GO);

        LocalizateTexts();

        StartCoroutine(LoadScene());

        // Any stored value other than "1" takes the high branch: quality level 1 and a 1000-pixel
        // target width instead of level 0 and 800.
        if (AppPlayerPrefs.getValue("Quality_low", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
        {
            quality_icon.sprite = toogle_off;
            QualitySettings.SetQualityLevel(0);
            setResolution(800f);
        }
        else
        {
            quality_icon.sprite = toogle_on;
            QualitySettings.SetQualityLevel(1);
            setResolution(1000f);
        }

        if (AppPlayerPrefs.getValue("Music_disabled", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
        {
            music_icon.sprite = toogle_off;
            // Muting is deferred: the coroutine mutes at 2 s and again at 3 s after start.
            StartCoroutine(waitForMute());
        }
        else
        {
            music_icon.sprite = toogle_on;
            SoundManagerActivity.getInstance().MuteMusic(false);
        }


        // These entries are found by path and hidden on every start; GameObject.Find does not
        // return inactive objects, so they must be active in the scene.
        GameObject.Find("CanvasTitle/MainMenu/Language").SetActive(false);
        GameObject.Find("CanvasTitle/MainMenu/Credits").SetActive(false);
        GameObject.Find("CanvasTitle/MainMenu/u77_link").SetActive(false);
        GameObject.Find("CanvasTitle/MainMenu/facebook").SetActive(false);
        GameObject.Find("CanvasTitle/MainMenu/youtube").SetActive(false);

        Purchaser.loadAd(0);
    }

    IEnumerator waitForMute()
    {
        yield return new WaitForSeconds(2f);

        SoundManagerActivity.getInstance().MuteMusic(true);

        yield return new WaitForSeconds(1f);

        SoundManagerActivity.getInstance().MuteMusic(true);
        
    }

    IEnumerator LoadScene()
    {
        // Waiting for the end of one frame lets the title render before loading starts.
        yield return new WaitForEndOfFrame();
        AsyncOperation async = Application.LoadLevelAsync("test_scene");
        while (!async.isDone)
        {
            yield return new WaitForEndOfFrame();

            // Example: a progress of 0.45 gives 45, so on a 1080-pixel-wide screen the bar is 0.45
            // × 1080 × 1.01 ≈ 491 pixels wide and 10 high; at 100 it is slightly wider than the
            // screen.
            this.progress = Mathf.Clamp((int)(async.progress * 100), 0, 100);
            this.loading_bar.sizeDelta = new Vector2(((float)progress / (100.0f)) * Screen.width*1.01f, 10);
            
        }

        // All three tweens run together over 1.5 s: title and bar go from alpha 1 to 0 and the
        // menu from 0 to 1.
        LeanTween.value(gameObject, setTitleAlpha, 1, 0, 1.5f);
        LeanTween.value(gameObject, setBarAlpha, 1, 0, 1.5f);
        LeanTween.value(gameObject, setMenuAlpha, 0, 1, 1.5f);
        // Cleared again by destroyCoroutine after the start button is pressed.
        MainActivity.getInstance().b_ini_menu = true;

        // Bloom follows the same stored quality flag as Start, but is only set once loading has
        // finished.
        if (AppPlayerPrefs.getValue("Quality_low", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
        {
            Visor3DActivity.getInstance().cam.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled = false;
        }
        else
        {
            Visor3DActivity.getInstance().cam.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled = true;
        }

        showBanner();
    }

    /// <summary>
    /// Rerun by setLanguage after every change, so all labels and the u77_btn visibility always
    /// follow AppPlayerPrefs.language.
    /// </summary>
    void LocalizateTexts()
    {
        start.text = Language.Get("start", "General").ToUpper();
        options.text = Language.Get("options", "General");
        language.text = Language.Get("language", "General");
        credits.text = Language.Get("credits", "General");
        music.text = Language.Get("music", "General");
        hight_quality.text = Language.Get("hight_quality", "General");
        reset.text = Language.Get("reset", "General");
        translate_collaboration.text = Language.Get("translate_collaboration", "General");

        options_title.text = Language.Get("options", "General").ToUpper();
        language_title.text = Language.Get("language", "General").ToUpper();
        credits_title.text = Language.Get("credits", "General").ToUpper();
        yes_text.text = Language.Get("yes", "General").ToUpper();
        no_text.text = Language.Get("no", "General").ToUpper();
        reset_description_text.text = Language.Get("reset_confirmation", "General");
        deiland_text.text = Language.Get("play_deiland", "General");
        help_text.text = Language.Get("help", "General");

        // u77_btn is shown only when the stored language is "ZH".
        if (AppPlayerPrefs.language == "ZH")
        {
            u77_btn.SetActive(true);
        }
        else
        {
            u77_btn.SetActive(false);
        }
    }

    void setTitleAlpha(float val)
    {
        title_canvas_group.alpha = val;
    }

    void setBarAlpha(float val)
    {
        bar_canvas_group.alpha = val;
    }

    void setMenuAlpha(float val)
    {
        menu_canvas_group.alpha = val;
        arco_canvas_group.alpha = val;
        Deiland_canvas_group.alpha = val;
    }

    /// <summary>
    /// Drives all five groups at once for the exit fade that StartButton starts.
    /// </summary>
    void setMainTitleAlpha(float val)
    {
        main_title_canvas_group.alpha = val;
        degradado_canvas_group.alpha = val;
        menu_canvas_group.alpha = val;
        arco_canvas_group.alpha = val;
        Deiland_canvas_group.alpha = val;
    }

    /// <summary>
    /// Each show/hide pair swaps the main menu panel with one subpanel, so exactly one of them is
    /// active.
    /// </summary>
    public void showOptions()
    {
        main_menu_canvas_group.SetActive(false);
        options_canvas_group.SetActive(true);
        
    }

    public void hideOptions()
    {
        main_menu_canvas_group.SetActive(true);
        options_canvas_group.SetActive(false);
    }



    public void showLanguage()
    {
        main_menu_canvas_group.SetActive(false);
        language_canvas_group.SetActive(true);

        // Moves the flag marker to the stored language as soon as the panel opens.
        setLanguage();
    }

    public void hideLanguage()
    {
        main_menu_canvas_group.SetActive(true);
        language_canvas_group.SetActive(false);
    }

    public void showCredits()
    {
        main_menu_canvas_group.SetActive(false);
        credits_canvas_group.SetActive(true);
    }

    public void hideCredits()
    {
        main_menu_canvas_group.SetActive(true);
        credits_canvas_group.SetActive(false);
    }

    public void StartButton()
    {
        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert, 0.0f, false, 0.1f);
        LeanTween.value(gameObject, setMainTitleAlpha, 1, 0f, 1.5f);
        // Input is cut off at once on every faded group, so nothing can be pressed during the 1.5
        // s fade.
        main_title_canvas_group.interactable=false;
        main_title_canvas_group.blocksRaycasts = false;
        arco_canvas_group.interactable= false;
        arco_canvas_group.blocksRaycasts = false;
        Deiland_canvas_group.interactable = false;
        Deiland_canvas_group.blocksRaycasts = false;
        main_menu_canvas_group.GetComponent<CanvasGroup>().interactable = false;
        main_menu_canvas_group.GetComponent<CanvasGroup>().blocksRaycasts = false;
        GetComponent<Canvas>().sortingOrder = 1;
        // The destroy waits 2 s, which is after the 1.5 s fade has ended.
        StartCoroutine(destroyCoroutine());
    }

    IEnumerator destroyCoroutine()
    {
        yield return new WaitForSeconds(2f);
        MainActivity.getInstance().b_ini_menu = false;
        // Destroying the parent removes the whole title hierarchy that DontDestroyOnLoad kept
        // alive.
        Destroy(main_title_canvas_group.transform.parent.gameObject);
    }
    public void changeLanguage(string lang)
    {
        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0.0f, false, 1f);
        // lang is a code such as "FR"; it is stored first so setLanguage and LocalizateTexts read
        // the new value.
        AppPlayerPrefs.language = lang;
        setLanguage();
    }

    private void setLanguage()
    {
        // Maps each of the twelve codes to one flag position; an unknown code leaves the marker
        // where it was, but the texts still refresh.
        if (AppPlayerPrefs.language == "ES")
        {
            selected_flag.anchoredPosition = flag2.anchoredPosition;
        }
        else if (AppPlayerPrefs.language == "EN")
        {
            selected_flag.anchoredPosition = flag1.anchoredPosition;
        }
        else if (AppPlayerPrefs.language == "CA")
        {
            selected_flag.anchoredPosition = flag3.anchoredPosition;
        }
        else if (AppPlayerPrefs.language == "FR")
        {
            selected_flag.anchoredPosition = flag4.anchoredPosition;
        }
        else if (AppPlayerPrefs.language == "RU")
        {
            selected_flag.anchoredPosition = flag5.anchoredPosition;
        }
        else if (AppPlayerPrefs.language == "DE")
        {
            selected_flag.anchoredPosition = flag6.anchoredPosition;
        }
        else if (AppPlayerPrefs.language == "PL")
        {
            selected_flag.anchoredPosition = flag7.anchoredPosition;
        }
        else if (AppPlayerPrefs.language == "PT")
        {
            selected_flag.anchoredPosition = flag8.anchoredPosition;
        }
        else if (AppPlayerPrefs.language == "IT")
        {
            selected_flag.anchoredPosition = flag9.anchoredPosition;
        }
        else if (AppPlayerPrefs.language == "ZH")
        {
            selected_flag.anchoredPosition = flag10.anchoredPosition;
        }
        else if (AppPlayerPrefs.language == "CS")
        {
            selected_flag.anchoredPosition = flag11.anchoredPosition;
        }
        else if (AppPlayerPrefs.language == "JA")
        {
            selected_flag.anchoredPosition = flag12.anchoredPosition;
        }

        LocalizateTexts();
    }

    public void goToFacebook()
    {
        // Each link handler opens a fixed external page with Application.OpenURL.
        Application.OpenURL("http://facebook.com/examplestudio/");
    }

    public void goToU77()
    {
        Application.OpenURL("http://m.u77.com");
    }

    public void goToYoutube()
    {
        Application.OpenURL("https://www.youtube.com/watch?v=VIDEO_ID&list=PLAYLIST_ID");
    }

    public void goToGallezo()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
    }

    public void goToDeiland()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
    }

    public void goToPS4()
    {
        // The click is logged before the page opens, and the banner is then hidden.
        Analytics.GetInstance().SendEvent("Banner click", "DEILAND");
        Application.OpenURL("http://shop.example/buy-game/");
        hideBanner();
    }

    public void showBanner()
    {
    }

    public void hideBanner()
    {
        ps4_Banner.SetActive(false);
    }

    void setResolution(float val)
    {
        // Shrinks only screens wider than val; the second condition lets an 800-wide screen go
        // back up to 1000 when high quality is chosen again.
        if ((Screen.currentResolution.width > val) || (Screen.currentResolution.width == 800 && val == 1000))
        {
            float _aspectRatio = (float)Screen.currentResolution.height / (float)Screen.currentResolution.width;
            // Height keeps the aspect ratio: 1920×1080 with val 1000 gives a ratio of 0.5625, so
            // 1000×562 after the int truncation of 562.5.
            Screen.SetResolution((int)val, (int)(val * _aspectRatio), true);
            Debug.Log("Resolution: " + Screen.currentResolution.width);
        }
    }

    public void toggleQuality()
    {
        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0.0f, false, 1f);
        // Only a stored "0" switches to low quality; every other value takes the branch that sets
        // high quality and records "0".
        if (AppPlayerPrefs.getValue("Quality_low", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
        {
            quality_icon.sprite = toogle_off;
            AppPlayerPrefs.recordValue("Quality_low", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            QualitySettings.SetQualityLevel(0);
            // Bloom and resolution are changed here together with the stored flag, so they match
            // what Start and LoadScene apply on the next run.
            Visor3DActivity.getInstance().cam.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled = false;
            setResolution(800f);
            
        }
        else
        {
            quality_icon.sprite = toogle_on;
            AppPlayerPrefs.recordValue("Quality_low", "0", AppPlayerPrefs.PARAM_TYPE.INT);
            QualitySettings.SetQualityLevel(1);
            Visor3DActivity.getInstance().cam.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled = true;
            setResolution(1000f);
        }
    }

    public void toggleMusic()
    {
        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0.0f, false, 1f);
        // Same pattern as toggleQuality: a stored "0" mutes and records "1", and any other value
        // unmutes and records "0".
        if (AppPlayerPrefs.getValue("Music_disabled", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
        {
            music_icon.sprite = toogle_off;
            AppPlayerPrefs.recordValue("Music_disabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            SoundManagerActivity.getInstance().MuteMusic(true);
        }
        else
        {
            music_icon.sprite = toogle_on;
            AppPlayerPrefs.recordValue("Music_disabled", "0", AppPlayerPrefs.PARAM_TYPE.INT);
            SoundManagerActivity.getInstance().MuteMusic(false);
        }
    }

    public void showReset()
    {
        // Shows the confirmation panel; nothing is deleted until DeleteAll runs.
        reset_GO.SetActive(true);
    }

    public void hideReset()
    {
        reset_GO.SetActive(false);
    }

    public void DeleteAll()
    {
        // The whole reset is handed to MainActivity.ResetGame.
        MainActivity.getInstance().ResetGame();
    }
}
