/*
 * Shows and hides the decorative objects of a stage theme, and Christmas is the only theme with
 * any behaviour. CacheAndDeactivateThemeObjects must run first. It finds the stage's
 * ThemeOnStageReferences, picks the layout for the screen's aspect ratio, caches that layout's
 * child transforms and the Christmas sprites, and makes the Christmas images and sprites
 * transparent. The public show and hide methods then dispatch on the theme. They move the cached
 * objects back to their stored local positions or push them sideways off screen, either tweened
 * with DOTween or set at once, while coroutines fade the alpha of the images and sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using System.Collections;

public class ThemeControl : MonoBehaviour
{
    ThemeOnStageReferences onStageRefs;

    [SerializeField]
    ThemeOffStageReferences offStageRefs;

    [Header("Christmas Related Assets")]

    [SerializeField]
    public Image[] christmasImages;
    SpriteRenderer[] christmasSprites;

    /// <summary>
    /// Child transforms of the active layout root, without the root itself; filled by
    /// CacheAndDeactivateThemeObjects and walked by each Christmas show and hide method.
    /// </summary>
    Transform[] currentOnStageObjects;
    Transform[] currentThemeObjects;

    /// <summary>
    /// Local-space distance an object is pushed along x when hidden, away from the centre line.
    /// </summary>
    const float X_OFFSCREEN = 8f;

    ThemeOnStageReferences OnStageRefs
    {
        set
        {
            onStageRefs = value;
        }
    }

    /// <summary>
    /// Must run before any show or hide call, since those read the arrays cached here. If the stage
    /// has no ThemeOnStageReferences it logs and returns, leaving earlier cached values in place.
    /// </summary>
    public void CacheAndDeactivateThemeObjects(Theme _theme, GameObject _currentStage)
    {
        onStageRefs = _currentStage.GetComponentInChildren<ThemeOnStageReferences>();
        if (onStageRefs == null)
        {
            Debug.LogError("No On Stage Refs found!");
            return;
        }

        Aspects currentAspect = CurrentAspectRatio();
        // GetComponentsInChildren lists the root's own transform first, so Skip(1) keeps only its
        // descendants; for the standard theme the one-null array becomes empty.
        currentOnStageObjects = onStageRefs.GetCurrentOnStageObjectsParent(_theme, currentAspect).Skip(1).ToArray();

        christmasSprites = onStageRefs.GetCurrentOnStageSpritesChristmas();

        // Images and sprites start fully transparent so a later show can fade them in from zero.
        SetImagesVisible(false);
        SetSpritesVisible(false);
    }

    /// <summary>
    /// Only Christmas is handled; for any other theme this and the other dispatch methods do
    /// nothing.
    /// </summary>
    public void ShowThemeObjects(Theme _currentTheme, float _delay)
    {
        switch (_currentTheme)
        {
            case Theme.Christmas:
                ShowThemeObjectsChristmas(_delay);
                break;
        }
    }

    public void ShowThemeObjectsInstantly(Theme _currentTheme)
    {
        switch (_currentTheme)
        {
            case Theme.Christmas:
                ShowThemeObjectsChristmasInstantly();
                break;
        }
    }

    public void HideThemeObjects(Theme _currentTheme)
    {
        switch (_currentTheme)
        {
            case Theme.Christmas:
                HideThemeObjectsChristmas(false);
                break;
        }
    }

    public void HideThemeObjectsFull(Theme _currentTheme)
    {
        switch (_currentTheme)
        {
            case Theme.Christmas:
                HideThemeObjectsChristmas(true);
                break;
        }
    }

    public void HideThemeObjectsInstantly(Theme _currentTheme)
    {
        switch (_currentTheme)
        {
            case Theme.Christmas:
                HideThemeObjectsChristmasInstantly();
                break;
        }
    }

    void ShowThemeObjectsChristmas(float _delay)
    {
        //tween on stage objects to their original pos
        if (currentOnStageObjects != null)
        {
            foreach (Transform currentObject in currentOnStageObjects)
            {
                if (currentObject == null)
                    continue;

                InitialObjectVals iObjectRef = currentObject.GetComponent<InitialObjectVals>();
                // Objects without InitialObjectVals have no stored resting position to return to,
                // and objects tagged IgnoreTweening stay wherever they are.
                if (iObjectRef == null || currentObject.tag == "IgnoreTweening")
                    continue;

                // Kills any hide tween still running on this transform so it cannot keep moving
                // the object once the return tween starts.
                currentObject.DOKill();
                Vector3 restingLocalVal = iObjectRef.GetLocalPos();
                // Returns over 0.85 s with an OutBack ease whose overshoot of 0.75 gives a small
                // bounce past the rest position, starting after _delay.
                currentObject.DOLocalMove(restingLocalVal, 0.85f).SetEase(Ease.OutBack, 0.75f).SetDelay(_delay);
            }
        }

        // These fades wait particleFadeInDelay (1 s) before starting, so images and sprites begin
        // appearing 1 s after this call whatever _delay is.
        FadeImagesVisible(true);
        FadeSpritesVisible(true);
    }

    void ShowThemeObjectsChristmasInstantly()
    {
        //tween on stage objects to their original pos
        if (currentOnStageObjects != null)
        {
            foreach (Transform currentObject in currentOnStageObjects)
            {
                if (currentObject == null)
                    continue;

                InitialObjectVals iObjectRef = currentObject.GetComponent<InitialObjectVals>();
                if (iObjectRef == null || currentObject.tag == "IgnoreTweening")
                    continue;

                currentObject.DOKill();
                // Snaps the object to its stored values in one step instead of tweening.
                iObjectRef.ResetLocalTransforms();
            }
        }

        SetImagesVisible(true);
        SetSpritesVisible(true);
    }

    void HideThemeObjectsChristmas(bool _fadeParticles)
    {
        if (currentOnStageObjects != null)
        {
            foreach (Transform currentObject in currentOnStageObjects)
            {
                // Hiding does not need InitialObjectVals, because the target is derived from the
                // current position.
                if (currentObject == null || currentObject.tag == "IgnoreTweening")
                    continue;

                currentObject.DOKill();
                // Mathf.Sign gives 1 for zero, so an object at x = 0 leaves to the right. Example:
                // x = -2 moves to -10 and x = 3 moves to 11.
                float xPosDir = Mathf.Sign(currentObject.localPosition.x);
                // The offset is added to the current position, so hiding an object that is already
                // hidden pushes it another 8 units out; showing restores it from
                // InitialObjectVals.
                Vector3 newPos = currentObject.localPosition + xPosDir * new Vector3(X_OFFSCREEN, 0, 0);
                // An InBack ease with overshoot 1.5 pulls the object slightly inward before it
                // flies out over 0.35 s.
                currentObject.DOLocalMove(newPos, 0.35f).SetEase(Ease.InBack, 1.5f);
            }
        }

        // Fade-out has no start delay, so images and sprites fade while the objects leave.
        FadeImagesVisible(false);
        FadeSpritesVisible(false);
    }

    void HideThemeObjectsChristmasInstantly()
    {
        if (currentOnStageObjects != null)
        {
            foreach (Transform currentObject in currentOnStageObjects)
            {
                if (currentObject == null || currentObject.tag == "IgnoreTweening")
                    continue;

                currentObject.DOKill();
                float xPosDir = Mathf.Sign(currentObject.localPosition.x);
                Vector3 newPos = currentObject.localPosition + xPosDir * new Vector3(X_OFFSCREEN, 0, 0);
                currentObject.localPosition = newPos;
            }
        }

        SetImagesVisible(false);
        SetSpritesVisible(false);
    }

    /// <summary>
    /// Reads the screen's current resolution and divides the long side by the short side, so
    /// portrait and landscape give the same ratio.
    /// </summary>
    Aspects CurrentAspectRatio()
    {
        Resolution currentRes = Screen.currentResolution;
        float currentAspect = Mathf.Max(currentRes.width, currentRes.height) / (float)Mathf.Min(currentRes.width, currentRes.height);

        // Examples: 2436x1125 gives 2.17 and _189; 1920x1080 gives 1.78 and _169; 1920x1200 gives
        // 1.6 and _1610; 1024x768 gives 1.33 and _43.
        if (currentAspect >= 1.8)
            return Aspects._189;
        else if (currentAspect > 1.7 && currentAspect < 1.8)
            return Aspects._169;
        else if (currentAspect >= 1.5f && currentAspect < 1.7)
            return Aspects._1610;
        else
            return Aspects._43;
    }

    /// <summary>
    /// Handles of the running particle, image and sprite fades, kept so each can be stopped before
    /// a new one of the same kind starts.
    /// </summary>
    Coroutine fading;
    Coroutine imageFade;
    Coroutine spriteFade;

    List<Material> currentMats = new List<Material>();
    /// <summary>
    /// Fraction of the remaining gap closed per second in the fade loops; the sprite fade doubles
    /// it.
    /// </summary>
    float particleAlphaLerpSpeed = 2.25f;
    /// <summary>
    /// Alpha the particle materials reach when faded in; images and sprites go to 1.
    /// </summary>
    float maxAlphaVal = 0.8f;
    float particleFadeInDelay = 1f;
    bool fadeOut;
    bool fadeIn;

    /// <summary>
    /// Stops any earlier particle fade first so two coroutines never write the materials at once.
    /// </summary>
    void FadeParticlesAlpha(bool _fadeIn)
    {
        if(fading != null)
            StopCoroutine(fading);

        fading = StartCoroutine(Fade(_fadeIn));
    }

    /// <summary>
    /// Sets the _TintColor alpha of every material at once and keeps its colour channels; an empty
    /// list does nothing.
    /// </summary>
    void SetParticlesAlpha(bool _fadeIn)
    {
        if (currentMats.Count > 0)
        {
            foreach (Material mat in currentMats)
            {
                Color currentCol = mat.GetColor("_TintColor");
                Color newCol = new Color(currentCol.r, currentCol.g, currentCol.b, _fadeIn ? maxAlphaVal : 0);
                mat.SetColor("_TintColor", newCol);
            }
        }
    }

    IEnumerator Fade(bool _fadeIn)
    {
        if (currentMats.Count > 0)
        {
            // The first material's alpha is the shared starting point, so all materials move
            // together from that value.
            float _currentAlpha = currentMats[0].GetColor("_TintColor").a;
            float _alphaGoalVal = _fadeIn ? maxAlphaVal : 0.0f;

            if (_fadeIn)
                yield return new WaitForSeconds(particleFadeInDelay);

            // Exponential approach: each frame closes deltaTime * 2.25 of the gap. At a steady 60
            // fps that is about 3.75 % per frame, so going from 0 to within 0.05 of 0.8 takes
            // about 73 frames, roughly 1.2 s.
            while (Mathf.Abs(_currentAlpha - _alphaGoalVal) > 0.05f)
            {
                _currentAlpha = Mathf.Lerp(_currentAlpha, _alphaGoalVal, Time.deltaTime * particleAlphaLerpSpeed);
                foreach (Material mat in currentMats)
                {
                    Color currentCol = mat.GetColor("_TintColor");
                    Color newCol = new Color(currentCol.r, currentCol.g, currentCol.b, _currentAlpha);
                    mat.SetColor("_TintColor", newCol);
                }
                yield return null;
            }

            // The loop stops up to 0.05 short, so the exact goal alpha is written here.
            foreach (Material mat in currentMats)
            {
                Color currentCol = mat.GetColor("_TintColor");
                Color newCol = new Color(currentCol.r, currentCol.g, currentCol.b, _alphaGoalVal);
                mat.SetColor("_TintColor", newCol);
            }
        }
    }

    void FadeImagesVisible(bool _fadeIn)
    {
        if (imageFade != null)
            StopCoroutine(imageFade);

        imageFade = StartCoroutine(ImageFade(_fadeIn));
    }

    /// <summary>
    /// Stops a running image fade first, otherwise its next frame would overwrite the alpha set
    /// here.
    /// </summary>
    void SetImagesVisible(bool _fadeIn)
    {
        if (imageFade != null)
            StopCoroutine(imageFade);

        float newAlpha = _fadeIn ? 1 : 0;

        foreach (Image img in christmasImages)
        {
            Color newCol = new Color(img.color.r, img.color.g, img.color.b, newAlpha);
            img.color = newCol;
        }
    }

    /// <summary>
    /// Needs at least one entry in christmasImages, because the first image's alpha is the start
    /// for all of them. From 0 to 1 at a steady 60 fps the loop runs about 78 frames, near 1.3 s,
    /// after the 1 s fade-in wait.
    /// </summary>
    IEnumerator ImageFade(bool _fadeIn)
    {
        float _currentAlpha = christmasImages[0].color.a;
        float _alphaGoalVal = _fadeIn ? 1.0f : 0.0f;

        if (_fadeIn)
            yield return new WaitForSeconds(particleFadeInDelay);

        while (Mathf.Abs(_currentAlpha - _alphaGoalVal) > 0.05f)
        {
            _currentAlpha = Mathf.Lerp(_currentAlpha, _alphaGoalVal, Time.deltaTime * particleAlphaLerpSpeed);
            foreach (Image img in christmasImages)
            {
                Color newCol = new Color(img.color.r, img.color.g, img.color.b, _currentAlpha);
                img.color = newCol;
            }
            yield return null;
        }

        foreach (Image img in christmasImages)
        {
            Color newCol = new Color(img.color.r, img.color.g, img.color.b, _alphaGoalVal);
            img.color = newCol;
        }
    }

    void FadeSpritesVisible(bool _fadeIn)
    {
        if (spriteFade != null)
            StopCoroutine(spriteFade);

        spriteFade = StartCoroutine(SpriteFade(_fadeIn));
    }

    void SetSpritesVisible(bool _fadeIn)
    {
        if (spriteFade != null)
            StopCoroutine(spriteFade);

        float newAlpha = _fadeIn ? 1 : 0;

        foreach (SpriteRenderer sprite in christmasSprites)
        {
            Color newCol = new Color(sprite.color.r, sprite.color.g, sprite.color.b, newAlpha);
            sprite.color = newCol;
        }
    }

    /// <summary>
    /// Needs at least one cached sprite, because the first sprite's alpha is the shared start.
    /// </summary>
    IEnumerator SpriteFade(bool _fadeIn)
    {
        float _currentAlpha = christmasSprites[0].color.a;
        float _alphaGoalVal = _fadeIn ? 1.0f : 0.0f;

        if (_fadeIn)
            yield return new WaitForSeconds(particleFadeInDelay);

        while (Mathf.Abs(_currentAlpha - _alphaGoalVal) > 0.05f)
        {
            // Twice the image rate: from 0 to 1 at a steady 60 fps the loop ends after about 38
            // frames, near 0.64 s.
            _currentAlpha = Mathf.Lerp(_currentAlpha, _alphaGoalVal, Time.deltaTime * particleAlphaLerpSpeed * 2);
            foreach (SpriteRenderer sprite in christmasSprites)
            {
                Color newCol = new Color(sprite.color.r, sprite.color.g, sprite.color.b, _currentAlpha);
                sprite.color = newCol;
            }
            yield return null;
        }

        foreach (SpriteRenderer sprite in christmasSprites)
        {
            Color newCol = new Color(sprite.color.r, sprite.color.g, sprite.color.b, _alphaGoalVal);
            sprite.color = newCol;
        }
    }
}
