// Stand-in for the DOTween library: the option enums the scripts name.
namespace DG.Tweening
{
    public enum Ease { Linear, InSine, InCubic, OutQuad, OutQuint, InBack, OutBack, OutBounce }

    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    public enum PathType { CatmullRom }

    public enum PathMode { Full3D }

    public enum LogBehaviour { ErrorsOnly }
}
