// Stand-in for DOTween (DG.Tweening): the enums and delegate types the game's scripts name.
namespace DG.Tweening
{
    /// <summary>Easing curves; each maps a normalized time 0..1 to a progress value (Back overshoots).</summary>
    public enum Ease
    {
        Linear,
        InOutSine,
        InQuad, OutQuad, InOutQuad,
        OutQuart,
        InQuint, OutQuint, InOutQuint,
        InCirc, OutCirc, InOutCirc,
        InBack, OutBack, InOutBack
    }

    /// <summary>How a tween behaves when a loop ends and another starts.</summary>
    public enum LoopType
    {
        /// <summary>Each loop starts again from the start value.</summary>
        Restart,
        /// <summary>Odd loops play backwards.</summary>
        Yoyo
    }

    /// <summary>How rotation tweens reach their end value.</summary>
    public enum RotateMode
    {
        /// <summary>Euler angles, shortest way per axis (never beyond 360).</summary>
        Fast,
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
