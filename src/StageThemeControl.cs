/*
 * Keeps a single instance alive across scenes to control themed particle effects and a canvas
 * overlay. On waking it caches the particle renderers' materials and sets both effects fully on or
 * off at once, depending on whether the current theme is Christmas. FadeParticlesAlpha and
 * FadeCanvas later animate the same values through coroutines. Each stops its previous run first,
 * so only one fade per target is active at a time. Particle visibility is set through the alpha of
 * each material's _TintColor; the systems are played on fade-in and paused after fade-out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageThemeControl : MonoBehaviour
{
    //Members
    private static bool instantiated = false;

    /// <summary>
    /// Handles to the running fades, kept so a new request can stop the old one before both change
    /// the same alpha.
    /// </summary>
    private Coroutine fadingParticles;
    private Coroutine fadingCanvas;

    //Settings
    private float maxAlphaVal = 0.8f;
    /// <summary>
    /// On fade-in the systems are played and this many seconds pass before the alpha starts rising.
    /// </summary>
    private float particleFadeInDelay = 0.25f;
    /// <summary>
    /// Each frame's lerp factor is deltaTime times this; at 50 fps that closes 6% of the remaining
    /// gap per frame.
    /// </summary>
    private float particleAlphaLerpSpeed = 3f;
    private bool visible;

    public CanvasGroup canvasGroup;
    //References
    public ParticleSystem[] particleSystems;
    private List<Material> currentMats = new List<Material>();

    //Use this for initialization
    void Awake()
    {
        //Singleton Pattern
        if(!instantiated)
        {
            // The static flag is never reset, so any later copy that wakes destroys itself.
            DontDestroyOnLoad(this.gameObject);
            instantiated = true;

            //Cache Mats
            foreach(ParticleSystem system in particleSystems)
            {
                // Only materials that exist are cached; Fade reads the first one's alpha as its
                // starting point.
                Material tempMat = system.GetComponent<ParticleSystemRenderer>().material;

                if (tempMat != null)
                {
                    currentMats.Add(tempMat);
                }
            }

            Theme theme = LevelManager.Instance.CurrentTheme;

            SetParticlesAlpha(theme == Theme.Christmas);
            SetCanvasAlpha(theme == Theme.Christmas);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void FadeParticlesAlpha(bool _fadeIn, bool showForeground, bool _useSlowBackground = false)
    {
        if(fadingParticles != null)
        {
            StopCoroutine(fadingParticles);
        }

        visible = _fadeIn;

        if(_fadeIn)
        {
            //Check which particle system to activate and play
            ParticleSystem foreground = particleSystems[0];
            ParticleSystem background = particleSystems[2];

            {
                //Check whether to use slow motion background particles
                if(_useSlowBackground && !background.gameObject.activeSelf)
                {
                    foreground.gameObject.SetActive(false);
                    background.gameObject.SetActive(true);
                    // Simulating one full duration fills the newly enabled system at once instead
                    // of starting it empty; nothing is switched when the wanted system is already
                    // active.
                    background.Simulate(background.main.duration);
                }
                else if(!_useSlowBackground && !foreground.gameObject.activeSelf)
                {
                    background.gameObject.SetActive(false);
                    foreground.gameObject.SetActive(true);
                    foreground.Simulate(foreground.main.duration);
                }

                particleSystems[1].gameObject.SetActive(foreground.gameObject.activeSelf);
            }
        }

        fadingParticles = StartCoroutine(Fade(_fadeIn));
    }

    /// <summary>
    /// Applies the end state at once, without a coroutine: alpha 0.8 or 0 on every cached material,
    /// and every system played or paused.
    /// </summary>
    void SetParticlesAlpha(bool _fadeIn)
    {
        visible = _fadeIn;

        if(currentMats.Count > 0)
        {
            foreach (Material mat in currentMats)
            {
                Color keepColor = mat.GetColor("_TintColor");
                Color newVal = new Color(keepColor.r, keepColor.g, keepColor.b, _fadeIn ? maxAlphaVal : 0f);
                mat.SetColor("_TintColor", newVal);
            }
        }

        foreach (ParticleSystem particle in particleSystems)
        {
            if (_fadeIn)
            {
                particle.Play();
            }
            else
            {
                particle.Pause();
            }
        }
    }

    /// <summary>
    /// Does nothing when no materials were cached. Example fading in from 0 at 50 fps: the first
    /// frame gives 0.048, the loop stops within 0.05 of 0.8, and then every material is snapped to
    /// exactly 0.8.
    /// </summary>
    IEnumerator Fade(bool _fadeIn)
    {
        if (currentMats.Count > 0)
        {
            float _currentAlpha = currentMats[0].GetColor("_TintColor").a;
            float _alphaGoalVal = _fadeIn ? maxAlphaVal : 0f;

            if (_fadeIn)
            {
                foreach (ParticleSystem ps in particleSystems)
                {
                    ps.Play();
                }

                yield return new WaitForSeconds(particleFadeInDelay);
            }

            //Until the alpha reaches the goal
            while(Mathf.Abs(_currentAlpha - _alphaGoalVal)  > 0.05f)
            {
                _currentAlpha = Mathf.Lerp(_currentAlpha, _alphaGoalVal, Time.deltaTime * particleAlphaLerpSpeed);

                foreach (Material mat in currentMats)
                {
                    Color keepColor = mat.GetColor("_TintColor");
                    Color newVal = new Color(keepColor.r, keepColor.g, keepColor.b, _currentAlpha);
                    mat.SetColor("_TintColor", newVal);
                }

                yield return null;
            }

            foreach (Material mat in currentMats)
            {
                Color keepColor = mat.GetColor("_TintColor");
                Color newVal = new Color(keepColor.r, keepColor.g, keepColor.b, _alphaGoalVal);
                mat.SetColor("_TintColor", newVal);
            }

            if(!_fadeIn)
            {
                foreach (ParticleSystem ps in particleSystems)
                {
                    ps.Pause();
                }
            }
        }
    }

    /// <summary>
    /// Points the canvas at a camera tagged StageCamera, the last such camera in Camera.allCameras
    /// if there are several, then restarts the canvas fade.
    /// </summary>
    public void FadeCanvas(bool fadeIn)
    {
        foreach(Camera cam in Camera.allCameras)
        {
            if(cam.tag == "StageCamera")
            {
                this.canvasGroup.GetComponent<Canvas>().worldCamera = cam;
            }
        }

        if(fadingCanvas != null)
        {
            StopCoroutine(fadingCanvas);
        }

        fadingCanvas = StartCoroutine(CanvasFade(fadeIn));
    }

     private void SetCanvasAlpha(bool fadeIn)
     {
        foreach (Camera cam in Camera.allCameras)
        {
            if (cam.tag == "StageCamera")
            {
                this.canvasGroup.GetComponent<Canvas>().worldCamera = cam;
            }
        }

        this.canvasGroup.alpha = fadeIn ? 1f : 0f;
     }

    /// <summary>
    /// Uses the same lerp and snap as Fade, with the same particleAlphaLerpSpeed, moving the
    /// CanvasGroup alpha toward 0 or 1.
    /// </summary>
    IEnumerator CanvasFade(bool fadeIn)
    {
        float alphaGoal = fadeIn ? 1f : 0f;
        float currentAlpha = canvasGroup.alpha;

        //Until the alpha reaches the goal
        while (Mathf.Abs(currentAlpha - alphaGoal) > 0.05f)
        {
            currentAlpha = Mathf.Lerp(currentAlpha, alphaGoal, Time.deltaTime * particleAlphaLerpSpeed);

            canvasGroup.alpha = currentAlpha;

            yield return null;
        }

        canvasGroup.alpha = alphaGoal;
    }
}
