/*
 * Drives the camera around the character. Every LateUpdate the pivot eases toward the character, a
 * one-finger horizontal drag turns the pivot's yaw, and a two-finger pinch changes
 * desiredDistance, which is applied as the camera's field of view. The yaw and field of view
 * approach their targets through Lerp rather than jumping. resetCamera snaps the pivot to the
 * character and syncs the stored rotations. Fade and FadeOut animate the alpha of a full-screen
 * black image through LeanTween.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Visor3DActivity : Activity
{
    protected static Visor3DActivity _instance;

    //camera vars-------------------
    public bool b_active_rot = false;
    public bool b_active_zoom = true;

    public GameObject cam;
    public Transform target;
    /// <summary>
    /// Accumulated yaw of the pivot, in degrees.
    /// </summary>
    private float xDeg = 0.0f;
    private float currentDistance;
    private Quaternion currentRotation;
    private Quaternion desiredRotation;
    private Quaternion rotation;
    private Vector3 position;
    private float ini_touch_x;
    private float ini_touch_y;
    private float this_touch_x;
    private float this_touch_y;
    private float distance_prev;
    private float zoom_value;
    /// <summary>
    /// minDistance and maxDistance bound desiredDistance, so the field of view stays within 20 to
    /// 50 degrees.
    /// </summary>
    private float maxDistance = 50f;
    private float minDistance = 20f;
    private float dampening = 10f;
    /// <summary>
    /// Target field of view in degrees, despite the name.
    /// </summary>
    public float desiredDistance = 40f;
    public bool b_zoom_enable = true;

    private float peso = 80000f;
    /// <summary>
    /// Sets the pinch sensitivity as 0.0006 * p_screen / Screen.width. A 1000 px wide screen gives
    /// 0.0012 per pixel of finger spread.
    /// </summary>
    private float p_screen = 2000f;

    /// <summary>
    /// While true, the next rotation frame ignores its touch delta.
    /// </summary>
    public bool b_first_touch = true;

    public GameObject character;

    public GameObject FadeGUI;

    public Camera main_camera;

    //-------------------------------

    private bool b_mouse_down = false;
    private float ini_mouse_down = 0f;

    private int touch_id;

    private float time_button_down;

    #region INIT & FINISH

    public static Visor3DActivity getInstance()
    {
        if (_instance == null)
        {
            _instance = new GameObject("Visor3DActivity").gameObject.AddComponent<Visor3DActivity>();
            ActivityManager.getInstance().register(_instance);
            Activity.moveToActivitiesGroup(_instance);
            ActivityManager.getInstance().addActivityToExceptionList(_instance);
        }

        return _instance;
    }

    /// <summary>
    /// Returns false when already opened.
    /// </summary>
    public override bool init()
    {
        if (_state != Activity.State.OPENED)
        {
            setState = Activity.State.OPENED;
            return true;
        }

        return false;
    }

    public override bool finish()
    {
        if (_state != Activity.State.CLOSED && _state != Activity.State.CLOSING)
        {
            setState = Activity.State.CLOSED;
            return true;
        }
        return false;
    }

    #endregion


    public void enableZoom(bool is_active)
    {
        b_active_zoom = is_active;
    }

    public void enableRot(bool is_active)
    {
        b_active_rot = is_active;
    }

    public void disableAllInteractions()
    {
        enableZoom(false);
        enableRot(false);
    }

    public void enableAllInteractions()
    {
        enableZoom(true);
        enableRot(true);
    }

    /// <summary>
    /// Finds the pivot if it is not yet set, moves it onto the character and zeroes its rotation.
    /// Init then copies that rotation into the targets, so LateUpdate does not turn back to an old
    /// angle.
    /// </summary>
    public void resetCamera()
    {
        if (!target)
            target = GameObject.Find("/CameraPivot").transform;

        target.transform.localPosition = character.transform.position;
        target.transform.localEulerAngles = new Vector3(0, 0, 0);
        desiredDistance = 40f;
        Init();
    }

    /// <summary>
    /// Wraps only once. For example, -400 becomes -40, but -800 becomes -440.
    /// </summary>
    static float limitAngle(float angle)
    {
        if (angle < -360F)
        {
            angle += 360F;
        }
        if (angle > 360F)
        {
            angle -= 360F;
        }
        return angle;
    }

    void Init()
    {
        position = cam.transform.position;
        rotation = target.transform.rotation;
        currentRotation = target.transform.rotation;
        desiredRotation = target.transform.rotation;
        // Vector3.Angle is unsigned, so xDeg starts between 0 and 180.
        xDeg = Vector3.Angle(Vector3.right, target.transform.right);
    }

    // Use this for initialization
    void Awake()
    {
        cam = GameObject.Find("/CameraPivot/Camera");
        character = GameObject.Find("/Character");
        FadeGUI = GameObject.Find("/Canvas/Fade");
        main_camera = cam.GetComponent<Camera>();
        float screen_ratio = (float)Screen.width / (float)Screen.height;
    }

    void Start()
    {
        init();
        resetCamera();
    }


    public void Fade()
    {
        // Fade goes to black over 0.5 s, stays black from 0.5 s to 1 s, and is clear again at 1.5
        // s.
        FadeGUI.GetComponent<UnityEngine.UI.Image>().color = new Color(0, 0, 0, 0);
        LeanTween.value(FadeGUI, alphaAnim, 0, 1, 0.5f);
        LeanTween.value(FadeGUI, alphaAnim, 1, 0, 0.5f).setDelay(1f);
    }

    public void FadeOut()
    {
        FadeGUI.GetComponent<UnityEngine.UI.Image>().color = new Color(0, 0, 0, 0);
        LeanTween.value(FadeGUI, alphaAnim, 0, 1, 0.5f);
    }

    void alphaAnim(float value)
    {
        FadeGUI.GetComponent<UnityEngine.UI.Image>().color = new Color(0, 0, 0, value);
    }

    /// <summary>
    /// True only with at least one touch whose first finger is not over a UI element. Mouse input
    /// alone returns false.
    /// </summary>
    bool checkTouchConditions()
    {
        if (Input.touchCount != 0)
        {
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Does nothing when zoom and rotation are both already off, and afterwards gives each back
    /// the state it had, so it cannot turn on interactions that some other code switched off.
    /// </summary>
    public void blockInteractions(float _time)
    {
        if (b_active_zoom || b_active_rot)
        {
            StartCoroutine(blockInteractionsWait(_time));
        }
    }

    IEnumerator blockInteractionsWait(float _time)
    {
        // The flags are captured before disabling so each can be restored as it was.
        bool zoom = b_active_zoom, rot = b_active_rot;
        disableAllInteractions();
        yield return new WaitForSeconds(_time);
        enableZoom(zoom);
        enableRot(rot);
    }

    void LateUpdate()
    {

        // The pivot moves deltaTime * 5 of the way to the character each frame, about 8% at 60
        // fps.
        Vector3 oldPos = target.transform.position;
        target.transform.position = character.transform.position;
        target.transform.position = Vector3.Lerp(oldPos, target.transform.position, Time.deltaTime * 5);

        if (!checkTouchConditions())
        {
            b_first_touch = true;
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (checkTouchConditions())
            {
                ini_touch_x = 0;
                enableRot(true);

                time_button_down = Time.time;
            }
            else
            {
                enableRot(false);
            }
        }

        // Lifting all fingers switches rotation off whenever zoom is active.
        if (Input.touchCount == 0)
        {
            if (b_active_zoom)
            {
                enableRot(false);
            }
        }

        if (state == State.OPENED)
        {

            // With no touch or with two fingers, the next single-finger drag starts fresh.
            if (Input.touchCount==0 || Input.touchCount == 2)
            {
                b_first_touch = true;
                ini_touch_x = 0;
            }

            // With fewer than two fingers, the pinch state resets so no zoom carries over.
            if (Input.touchCount <= 1)
            {
                zoom_value = 0;
                distance_prev = 0;
            }

            if (Input.touchCount == 1 || Input.GetMouseButton(0))
            {
                // Rotation only starts 0.15 s after the press so a quick tap does not turn the
                // camera. It follows a touch's movement, so a mouse button alone does not turn it.
                if (condition == Condition.RUNNING && b_active_rot && Time.time-time_button_down>0.15f && Input.touchCount > 0)
                {
                    Touch touch = Input.GetTouch(0);

                    this_touch_x = touch.deltaPosition.x;

                    if (b_first_touch)
                    {
                        this_touch_x = 0;
                        b_first_touch = false;
                    }

                    peso = 1.5f;
                    // The drag is scaled to screen width. A 10 px delta on a 1024 px screen adds
                    // 15 degrees, and on a 2048 px screen 7.5 degrees.
                    xDeg += this_touch_x * peso * 1024/Screen.width;
                    desiredRotation = Quaternion.Euler(0, xDeg, 0);
                }

            }

            if (b_zoom_enable)
            {
                if (Input.touchCount == 2)
                {
                    
                if (condition == Condition.RUNNING && b_active_zoom)
                {

                    Touch touch1 = Input.GetTouch(0);
                    Touch touch2 = Input.GetTouch(1);
                    float peso_zoom = 0;
                    peso_zoom = 0.0006f * p_screen/Screen.width;

                    // The first frame of a pinch only records the finger distance.
                    if (distance_prev != 0)
                    {

                        // zoom_value is the change in finger distance times peso_zoom. Spreading
                        // 50 px on a 1000 px screen gives 0.06.
                        if (Vector2.Distance(new Vector2(touch1.position.x, touch1.position.y), new Vector2(touch2.position.x, touch2.position.y)) - distance_prev > 0)
                        {
                            zoom_value = (Vector2.Distance(new Vector2(touch1.position.x, touch1.position.y), new Vector2(touch2.position.x, touch2.position.y)) - distance_prev) * peso_zoom;
                        }
                        else if (Vector2.Distance(new Vector2(touch1.position.x, touch1.position.y), new Vector2(touch2.position.x, touch2.position.y)) - distance_prev < 0)
                        {
                            zoom_value = (Vector2.Distance(new Vector2(touch1.position.x, touch1.position.y), new Vector2(touch2.position.x, touch2.position.y)) - distance_prev) * peso_zoom;
                        }
                        else
                        {
                            zoom_value = 0;
                        }
                    }
                    else
                    {
                        zoom_value = 0;
                    }
                    distance_prev = Vector2.Distance(new Vector2(touch1.position.x, touch1.position.y), new Vector2(touch2.position.x, touch2.position.y));
                        
                    }
                }   
            }


            if (b_zoom_enable)
            {
                // The change is proportional to the current value. At 60 fps, zoom_value 0.06 and
                // desiredDistance 40 subtract 2.4, giving 37.6, so spreading fingers narrows the
                // view.
                desiredDistance -= (zoom_value) * Time.deltaTime * 60f * Mathf.Abs(desiredDistance);
                desiredDistance = Mathf.Clamp(desiredDistance, this.minDistance, this.maxDistance);
            }

            // The field of view closes dampening * deltaTime of the gap per frame.
            cam.GetComponent<Camera>().fieldOfView = Mathf.Lerp(cam.GetComponent<Camera>().fieldOfView, desiredDistance, Time.deltaTime * dampening);
            currentRotation = target.transform.localRotation;
            // The yaw eases toward desiredRotation, about a quarter of the remaining angle per
            // frame at 60 fps.
            rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * 15f);
            target.transform.localRotation = rotation;
        }
    }
}
