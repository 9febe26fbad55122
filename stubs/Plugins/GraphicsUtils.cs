// Stand-in for the Post-processing Stack v1 helper UnityEngine.PostProcessing.GraphicsUtils.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}
