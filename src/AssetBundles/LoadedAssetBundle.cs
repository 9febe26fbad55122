using UnityEngine;
using UnityEngine.Networking;

namespace AssetBundles
{
	// Loaded assetBundle contains the references count which can be used to
	// unload dependent assetBundles automatically.
	public class LoadedAssetBundle
	{
		public AssetBundle m_AssetBundle;
		public int m_ReferencedCount;

		public LoadedAssetBundle(AssetBundle assetBundle)
		{
			m_AssetBundle = assetBundle;
			// The count starts at 1 for the bundle's first user.
			m_ReferencedCount = 1;
		}

		internal event System.Action unload;

		internal void OnUnload()
		{
			// Unload(false) frees the bundle but keeps assets already loaded from it. The unload
			// listeners run afterwards.
			m_AssetBundle.Unload(false);
			if (unload != null)
				unload();
		}
	}
}
