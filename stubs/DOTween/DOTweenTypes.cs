// Stand-in for DOTween's enums and delegates (DG.Tweening), written for this project.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        Linear
    }

    public enum PathMode
    {
        Full3D
    }

    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    namespace Core
    {
        public delegate T DOGetter<out T>();
        public delegate void DOSetter<in T>(T pNewValue);
    }
}
