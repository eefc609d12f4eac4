// Stand-in for DOTween (DG.Tweening): the enums and delegate types the game's scripts name.
namespace DG.Tweening
{
    /// <summary>Easing curves; each maps a normalized time 0..1 to a progress value (Back and Elastic overshoot).</summary>
    public enum Ease
    {
        Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    /// <summary>How a tween behaves when a loop ends and another starts.</summary>
    public enum LoopType
    {
        /// <summary>Each loop starts again from the start value.</summary>
        Restart,
        /// <summary>Odd loops play backwards.</summary>
        Yoyo,
        /// <summary>Each loop continues from where the previous ended, adding the change again.</summary>
        Incremental
    }

    /// <summary>How rotation tweens reach their end value.</summary>
    public enum RotateMode
    {
        /// <summary>Euler angles, shortest way per axis (never beyond 360).</summary>
        Fast,
        /// <summary>Euler angles, exact difference (can turn beyond 360).</summary>
        FastBeyond360,
        /// <summary>The value is added around world axes.</summary>
        WorldAxisAdd,
        /// <summary>The value is added around local axes.</summary>
        LocalAxisAdd
    }

    /// <summary>Which engine loop drives a tween.</summary>
    public enum UpdateType
    {
        Normal,
        Fixed
    }

    public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
