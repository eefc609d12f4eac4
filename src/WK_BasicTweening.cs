/*
 * Drives one looping effect chosen by tweenType: a constant rotation applied in FixedUpdate, a
 * fade of light intensities and material alpha, or a scale punch. StartTweening and StopTweening
 * share the _running flag and the list of fade tweens. Both can pass the call on to the
 * WK_BasicTweening components found in the hierarchy below. Start either plays the effect or
 * switches the fade targets off.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class WK_BasicTweening : MonoBehaviour {

    public enum TweenType
    {
        Rotate,
        Flash_Simple,
        Flash_Double,
        Flash_Advanced,
        Pulse
    }

    // Main ------------
    [SerializeField]
    public TweenType tweenType = TweenType.Flash_Simple;

    [SerializeField]
    [Header("Rotation Tween Settings")]
    private Space RotationSpace = Space.Self;
    [SerializeField]
    public Vector3 RotationSpeed = new Vector3(0,0,0);

    [SerializeField]
    [Header("General Tween Settings")]
    private float duration = 2f;
    
    [SerializeField]
    [Header("Pulse Tween Settings")]
    private int vibration = 2;
    [SerializeField]
    private float elasticity = 2f;
    [SerializeField]
    private float strength = 0.05f;
    
    [SerializeField]
    [Header("Flash  Settings")]
    private float maxIntensity = 1.45f;
  
    [SerializeField]
    [Header("Misc Settings")]
    private bool playOnStart = true;
    [SerializeField]
    private float startDelay = 0.1f;

    [SerializeField]
    private int loops = -1; // -1 Infinite Looping

    // Targets
    [SerializeField]
    private List<Light> targetLights;
    [SerializeField]
    private List<Renderer> targetMaterials;
    [SerializeField]
    private List<Transform> targetTransforms;
    private WK_BasicTweening[] childTweener;
    private List<Tweener> lightTweens = new List<Tweener>();
    
    //--------------
   
    void Start () {
        // GetComponentsInChildren also returns this component and every deeper one, so the list
        // includes this object itself.
        childTweener = GetComponentsInChildren<WK_BasicTweening>();
        if (playOnStart)
        {
            StartTweening();
        }
        else
        {
            TurnOff();
        }
    }

    private bool _running = false;
    public void StartTweening(bool _includeChildren = false)
    {
        // The guard also ends recursion: calling children with true reaches this component again,
        // and grandchildren more than once, and each repeat returns here.
        if (_running) return;
        _running = true;
        switch (tweenType)
        {
            case TweenType.Flash_Simple:
                SimpleFlash();
                break;
            case TweenType.Pulse:
                Pulse();
                break;
            // Rotation needs no tween; the running flag lets FixedUpdate turn the object.
            case TweenType.Rotate:
                break;
        }

        if (_includeChildren && childTweener != null)
        {
            foreach (WK_BasicTweening _t in childTweener)
            {
                _t.StartTweening(_includeChildren);
            }
        }
    }

    public void StopTweening(bool _includeChildren = false)
    {
        // Kill(true) completes each fade before removing it, and TurnOff then sets intensities and
        // alpha back to zero.
        foreach (Tweener t in lightTweens)
        {
            t.Kill(true);
        }
        lightTweens.Clear();
        _running = false;
        if (_includeChildren && childTweener != null)
        {
            foreach (WK_BasicTweening _t in childTweener)
            {
                // Children are stopped with false because this list already holds every deeper
                // tweener.
                _t.StopTweening(false);
            }
        }
        transform.DOKill(true);
        TurnOff();
    }

    void FixedUpdate()
    {
        if (_running)
        {
            if (tweenType == TweenType.Rotate)
            {
                // Inside FixedUpdate, Time.deltaTime is the fixed step, so RotationSpeed is in
                // degrees per second; (0, 90, 0) turns a quarter turn each second.
                transform.Rotate(RotationSpeed * Time.deltaTime, RotationSpace);
            }
        }
    }

    void Pulse()
    {
        // Completing any running scale tween first makes a new punch start from the resting scale.
        transform.DOKill(true);
        // Punches the scale by strength on every axis, so 0.05 on a unit scale peaks near 1.05
        // before settling.
        transform.DOPunchScale(new Vector3(1, 1, 1) * strength, duration,vibration,elasticity).SetDelay(startDelay).SetEase(Ease.InOutCirc).SetLoops(loops).SetUpdate(UpdateType.Fixed);
    }

    void SimpleFlash()
    {
        if(targetLights == null && targetMaterials == null && targetLights == null && targetTransforms == null )
        {
            Debug.LogError("TargetObjects shouldn't be Null when Tweening");
            return;
        }

        foreach (Light o in targetLights)
        {
            o.intensity = 0;
            // Yoyo looping swings the intensity from zero up to maxIntensity and back, endlessly
            // when loops is -1.
            Tweener t = DOTween.To(()=> o.intensity, x=> o.intensity = x, maxIntensity, duration).SetLoops(loops, LoopType.Yoyo).SetDelay(startDelay).SetEase(Ease.InOutCirc);
            lightTweens.Add(t);
        }
        foreach (Renderer o in targetMaterials)
        {
            // Renderer.material gives this renderer its own material copy, so the fade leaves
            // other renderers that share the asset alone.
            Material _mat = o.material;
            Tweener t = _mat.DOFade(1 * maxIntensity, duration).SetLoops(loops, LoopType.Yoyo).SetDelay(startDelay).SetEase(Ease.InOutCirc).OnKill(() => { });
            lightTweens.Add(t);
        }

        
    }

    void TurnOff()
    {
        foreach (Light o in targetLights)
        {
            o.intensity = 0;
        }
        foreach (Renderer o in targetMaterials)
        {
            // A zero-duration fade sets the alpha to zero without animating.
            o.material.DOFade(0,0);
        }
    }
}
