/*
 * Runs the intro scene as a chain of stages sharing one animation position (lerp), one direction
 * flag (_forward) and a step counter. Each FadeTransition call flashes the white fader up and
 * down, plays step-specific sounds and fires the Animator's "Continue" trigger. On step 6 control
 * passes to the gameplay cameras and a scripted shooting tutorial. That tutorial ends in a fade to
 * the title logos, after which a tap loads the main menu. Update handles taps at every stage, and
 * SkipToTitle can jump straight to the title state.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class SpecialIntroCamera : MonoBehaviour 
{
    public GameObject shootInterface;
    public GameObject movieBands;
    public Image fader;

    public float fadeSpeed;

    /// <summary>
    /// True while a Fade coroutine is running; set and cleared there and reset in Start.
    /// </summary>
    private bool _fading;
    /// <summary>
    /// Direction of the current ping-pong animation: true raises lerp, false lowers it. Fade,
    /// ShootingPhase, AnimateTap and FadeToTitle all reuse it.
    /// </summary>
    private bool _forward;

    private bool _shooting;

    /// <summary>
    /// Shared 0..1 progress value for whichever fade or pulse is active; each stage resets it
    /// before use, so only one stage may drive it at a time.
    /// </summary>
    private float lerp;

    private Animator anim;
    private Camera cam;

    public RectTransform shootButton;

    /// <summary>
    /// Counts finished FadeTransition calls; Fade picks its sounds by this value and increments it
    /// after the fader peaks.
    /// </summary>
    private int step;

    public Image gameLogoImg1;
    public Image gameLogoImg2;
    public Image gameLogoImg3;
    public Text tap;

    public Camera sceneCamera;
    public Camera playerCamera;

    /// <summary>
    /// Set once the white fader has fully covered the screen before the logos appear; from then on
    /// the first tap only finishes the logo fade.
    /// </summary>
    private bool _showingTitle;
    /// <summary>
    /// When true, the next Fire1 press in Update loads the main menu.
    /// </summary>
    private bool canStart;

    private Vector3 targetScale;
    private Vector3 originalScale;
    private RectTransform newShootButton;

    public AudioSource car1;
    public AudioSource car2;
    public AudioSource introMusic;
    public AudioSource sirens;
    public GameObject skipButton;

    public GameObject HandSlide;
    public GameObject HandZoom;

    /// <summary>
    /// Both gameplay cameras start off so only this intro camera renders until DeactivateCamera
    /// turns them on.
    /// </summary>
    private void Start()
    {

        SFX.Instance.PlayAmbient(SFX.AmbientSound.CITY);

        sceneCamera.enabled = false;
        playerCamera.enabled = false;

        step            = 0;
        shootInterface.SetActive(false);

        lerp            = 0; 
        this.canStart   = _showingTitle = _fading = false;

        anim            = GetComponent<Animator>();
        cam             = GetComponent<Camera>();

        targetScale     = new Vector3(1.3f, 1.3f, 1);
        originalScale   = new Vector3(1f, 1f, 1);

        this.FirstCarSound();
    }

    /// <summary>
    /// Restarts the flash from a transparent white fader each time, so a call arriving mid-fade
    /// begins again from zero.
    /// </summary>
    public void FadeTransition()
    {
        this.fader.color = new Color(1f, 1f, 1f, 0f);
        this.lerp = 0f;
        this._forward = true;
        this._fading = true;
        StartCoroutine(this.Fade());
    }

    /// <summary>
    /// lerp changes by deltaTime times fadeSpeed each frame, so each half takes about 1/fadeSpeed
    /// seconds: with fadeSpeed 2, about 0.5 s up and 0.5 s down.
    /// </summary>
    private IEnumerator Fade()
    {
        // Step 1 is the only step that also fades the intro music in, alongside its impact sound.
        if (step == 1)
        {
            StartCoroutine(
            SFX.Instance.FadeSourceToPlay(introMusic, 0.5f, 0.6f)
            );
        }

        if (step == 6)
        {
            SFX.Instance.PlaySound(SFX.SoundType.IMPACT_FINAL);
        }
        else if (step == 0)
        {
            SFX.Instance.PlaySound(SFX.SoundType.IMPACT_3);
        }
        else if (step == 1)
        {
            SFX.Instance.PlaySound(SFX.SoundType.IMPACT_1);

        }
        else if (step == 2)
        {
            SFX.Instance.PlaySound(SFX.SoundType.IMPACT_2);

        }
        else if (step == 3)
        {
            SFX.Instance.PlaySound(SFX.SoundType.IMPACT_3);

        }
        else if (step == 4)
        {
            SFX.Instance.PlaySound(SFX.SoundType.IMPACT_1);

        }
        else if (step == 5)
        {
            SFX.Instance.PlaySound(SFX.SoundType.IMPACT_2);

        }


        // The limit is checked before the increment, so one more frame is drawn after lerp passes
        // 1; the colour is then pinned to exactly 1 below.
        while (_forward)
        {
            if (lerp >= 1)
            {
                _forward = !_forward;
            }

            fader.color = new Color(1f, 1f, 1f, lerp);
            lerp += Time.deltaTime * fadeSpeed;

            yield return new WaitForEndOfFrame();
        }

        lerp = 1f;
        fader.color = new Color(1f, 1f, 1f, 1f);
        // The Animator advances only while the screen is fully white, so the cut is hidden under
        // the flash.
        anim.SetTrigger("Continue");

        yield return new WaitForEndOfFrame();

        // Step 6 ends the intro animation and hands over to gameplay; steps 0 to 3 each trigger
        // one extra sound at the peak, and step 4 and 5 add nothing here.
        if (step == 6)
        {
            this.DeactivateCamera();
        }
        else if (step == 0)
        {
            SecondCarSound();
        }
        else if (step == 1)
        {
            SFX.Instance.PlaySound(SFX.SoundType.FEMALE_SCREAM);
        }
        else if (step == 2)
        {
            SFX.Instance.PlaySound(SFX.SoundType.RADIO_POLICE);
        }
        else if (step == 3)
        {
            SFX.Instance.PlayAmbient(SFX.AmbientSound.TOP_BUILDING);

        }

        // Incremented before fading back down, so a second FadeTransition started during the
        // fade-out already sees the next step.
        step++;

        while (!_forward)
        {
            if (lerp <= 0)
            {
                _forward = !_forward;
            }

            fader.color = new Color(1f, 1f, 1f, lerp);
            lerp -= Time.deltaTime * fadeSpeed;

            yield return new WaitForEndOfFrame();
        }

        _fading = false;
    }

    /// <summary>
    /// Turns off this camera and its Animator and enables the scene and player cameras. The shoot
    /// button stays visible but unclickable until ShootingPhase has finished zooming in.
    /// </summary>
    public void DeactivateCamera()
    {
        fader.color = new Color(1f, 1f, 1f, 0f);

        shootInterface  .SetActive(true);
        shootButton     .GetComponent<Button>().enabled = false;
        anim            .enabled = false;
        cam             .enabled = false;

        sceneCamera .enabled = true;
        playerCamera.enabled = true;

        StartCoroutine(ShootingPhase());
    }


    /// <summary>
    /// Scripted tutorial: takes over the player controller, zooms it to maximum, then pulses the
    /// shoot button until the normal camera turns off. It then shows touch hints until the normal
    /// camera turns back on, and finally starts the title fade.
    /// </summary>
    private IEnumerator ShootingPhase()
    {
        movieBands.SetActive(false);
        skipButton.SetActive(false);

        // Needs an object tagged "Player" carrying myFPSInputController and FPSController; without
        // them this line throws and the intro stops here.
        myFPSInputController controller = GameObject.FindGameObjectWithTag("Player").GetComponent<myFPSInputController>();
        controller.ControlEverythingFromOutside();
        controller.GetComponent<FPSController>().Holdbreath(0f);

        yield return new WaitForSeconds(1.0f);

        StartCoroutine(SFX.Instance.FadeSourceToPause(introMusic, 0.5f));
        StartCoroutine(SFX.Instance.FadeToPitch(sirens, 0.5f, 0.6f));
        StartCoroutine(SFX.Instance.FadeSourceToVolume(sirens, 0.5f, 0.3f));

        yield return new WaitForSeconds(0.3f);

        SFX.Instance.PlaySound(SFX.SoundType.HOLD_BREATH);

        // Raises the zoom slider by 33 units per second and notifies the controller each frame, so
        // the zoom follows the slider.
        while (controller.ZoomSlider.value < controller.ZoomSlider.maxValue)
        {
            controller.ZoomSlider.value += Time.deltaTime * 33;
            controller.OnZoomSliderValueChanged();
            yield return new WaitForEndOfFrame();
        }

        shootButton     .GetComponent<Button>().enabled = true;

        _forward        = true;
        lerp            = 0;

        // Pulses the shoot button for as long as the normal camera is enabled. The two bounds make
        // lerp bounce between roughly 0 and 1, giving a pulse of about 0.5 s each way at
        // AnimateButton's rate of 2 per second.
        while (controller.GetNormalCamera().enabled == true)
        {
            AnimateButton();

            if (lerp >= 1)
            {
                _forward = false;
            }
            else if (lerp < 0)
            {
                   _forward = true;
            }

            yield return new WaitForEndOfFrame();
        }

        skipButton.SetActive(false);


        // From here taps in Update no longer bring back the skip button.
        _shooting       = true;

        StartCoroutine(SFX.Instance.FadeSourceToUnpause(introMusic,0.3f, 1.0f));

        shootInterface.SetActive(false);      
        SFX.Instance.PlaySound(SFX.SoundType.BULLET_TIME);

        HandSlide.SetActive(true);

        // Hint sequence: a new single touch swaps the slide hint for the zoom hint. A second
        // finger landing while the zoom hint shows hides it. The loop ends when the normal camera
        // is enabled again.
        while (controller.GetNormalCamera().enabled == false)
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began && HandSlide.activeSelf == true)
                {
                    HandSlide.SetActive(false);
                    HandZoom.SetActive(true);
                }
            }

            if (Input.touchCount == 2)
            {
                if (Input.GetTouch(1).phase == TouchPhase.Began && HandSlide.activeSelf == false && HandZoom.activeInHierarchy == true)
                {
                    HandZoom.SetActive(false);
                }
            }

            yield return new WaitForEndOfFrame();
        }

        HandSlide.SetActive(false);
        HandZoom.SetActive(false);


        // Marks the intro as shown as soon as the title fade starts, not when it finishes.
        StartCoroutine(FadeToTitle());

        Data.IntroAlreadyShown = true;
    }

    /// <summary>
    /// Vector3.Lerp clamps its factor to 0..1, so the scale stays between originalScale and
    /// targetScale (1 to 1.3) even when lerp overshoots; the caller flips _forward.
    /// </summary>
    private void AnimateButton()
    {
        if (_forward)
        {
            lerp += Time.deltaTime * 2;
            shootButton.localScale = Vector3.Lerp(originalScale, targetScale, lerp);         
        }
        else
        {
            lerp -= Time.deltaTime * 2;
            shootButton.localScale = Vector3.Lerp(originalScale, targetScale, lerp);
        }
    }

    /// <summary>
    /// Fades the tap prompt's alpha between 0.5 and 1 at 0.6 per second (about 0.83 s per half),
    /// flipping _forward itself; the colour channels are kept and only alpha changes.
    /// </summary>
    private void AnimateTap()
    {
        if (_forward)
        {
            lerp += Time.deltaTime * 0.6f;
            tap.color = new Color(tap.color.r, tap.color.g, tap.color.b, lerp);
            
            if (lerp >= 1)
            {
                _forward = false;
            }
        }
        else
        {
            lerp -= Time.deltaTime * 0.6f;
            tap.color = new Color(tap.color.r, tap.color.g, tap.color.b, lerp);
            if (lerp <= 0.5f)
            {
                _forward = true;
            }
        }

    }

    /// <summary>
    /// Two back-to-back fades of about one second each (lerp grows by deltaTime until it passes 1):
    /// first the white fader covers the screen, then the three logo images and the tap prompt fade
    /// in together.
    /// </summary>
    private IEnumerator FadeToTitle()
    {
        fader.color = new Color(0f, 0f, 0f, 0f);
        lerp = 0;
        
        yield return new WaitForEndOfFrame();

        while (lerp <= 1)
        {
            lerp += Time.deltaTime;
            fader.color = new Color (1, 1, 1,lerp);
            yield return new WaitForEndOfFrame();
        }

        // From this point the first tap in Update jumps the logo fade to its end.
        _showingTitle = true;

        // Fade de Logo y tap

        lerp = 0;

        this.movieBands.SetActive(false);
        this.skipButton.SetActive(false);

        yield return new WaitForEndOfFrame();

        while (lerp <= 1)
        {
            lerp += Time.deltaTime;
            gameLogoImg1.color = new Color(1f, 1f, 1f, lerp);
            gameLogoImg2.color = new Color(1f, 1f, 1f, lerp);
            gameLogoImg3.color = new Color(1f, 1f, 1f, lerp);

            tap.color = new Color(tap.color.r, tap.color.g, tap.color.b, lerp);

            yield return new WaitForEndOfFrame();
        }

        // Hands lerp and _forward to AnimateTap, which Update runs every frame without a tap once
        // canStart is set.
        this.canStart = true;
        this._forward = true;
        this.lerp = 0;
    }


    /// <summary>
    /// Fire1 checks run in this order. A ready title loads the main menu. Otherwise, while the
    /// title is showing, the tap finishes the logo fade and sets canStart, so a second tap loads
    /// the menu. Before the shooting stage, a tap only reveals the skip button.
    /// </summary>
    private void Update()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            if (canStart)
            {
                SceneLoader.Instance.LoadScene("MainMenu");
            }

            if(this._showingTitle)
            {
                lerp = 1;
                gameLogoImg1.color  = new Color(1f, 1f, 1f, 1f);
                gameLogoImg2.color  = new Color(1f, 1f, 1f, 1f);
                gameLogoImg3.color  = new Color(1f, 1f, 1f, 1f);
                tap.color           = new Color(tap.color.r, tap.color.g, tap.color.b, 1f);
                canStart = true;
                return;
            }

            if (!_shooting && !this.skipButton.activeInHierarchy)
            {
                this.skipButton.SetActive(true);
            }
        }
        else if(canStart)
        {
            AnimateTap();
        }
       

    }

    public void FirstCarSound()
    {
        car1.Play();
    }

    public void SecondCarSound()
    {
        car2.Play();
    }

    /// <summary>
    /// StopAllCoroutines stops only coroutines started on this component, including the sound fades
    /// it started. This cancels Fade, ShootingPhase and FadeToTitle before the title state is
    /// forced.
    /// </summary>
    public void SkipToTitle()
    {
        this.skipButton.SetActive(false);
        this.anim.enabled = false;

        StopAllCoroutines();
        _showingTitle = true;
        this.movieBands.SetActive(false);
        gameLogoImg1.color  = new Color(1f, 1f, 1f, 1f);
        gameLogoImg2.color  = new Color(1f, 1f, 1f, 1f);
        gameLogoImg3.color  = new Color(1f, 1f, 1f, 1f);
        tap.color           = new Color(tap.color.r, tap.color.g, tap.color.b, 1f);

        // The fader is left fully opaque white behind the logos, matching where FadeToTitle ends
        // its first fade.
        this.fader.color = new Color(1f, 1f, 1f, 1f);
        this._forward = true;

        StartCoroutine(SFX.Instance.FadeSourceToPause(introMusic, 0.3f));


        // A tap after this loads the main menu through Update.
        this.canStart = true;

        SFX.Instance.StopSFX();

    }
}
