// Stand-in for Unity's AssetBundle (only Unload is called).
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
