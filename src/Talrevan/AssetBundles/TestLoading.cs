using UnityEngine;
using System.Collections;
namespace Talrevan.AssetBundles
{
    /// <summary>
    /// Same flow as PrefabLoading, but it first logs every asset name in the bundle. Use that list
    /// to find the exact string for AssetName.
    /// </summary>
    public class TestLoading : MonoBehaviour
    {
        public string BundleURL;

        public string AssetName;

        /// <summary>
        /// The cache keys on this value together with BundleURL. A bundle cached under the same
        /// version is reused rather than downloaded again.
        /// </summary>
        public int version;

        private bool isLoading;

        public void StartLoading()
        {
            StartCoroutine(DownloadAndCache());
        }

        // Downloads the AssetBundle and caches it using Cache.
        private IEnumerator DownloadAndCache()
        {
            // Wait for the Caching system to be ready
            while (!Caching.ready)
                yield return null;

            // Load the AssetBundle file from Cache if it exists with the same version or download and store it in the cache
            using (WWW www = WWW.LoadFromCacheOrDownload(BundleURL, version))
            {
                yield return www;
                if (www.error != null)
                {
                    Debug.LogError(www.error);
                    yield break;
                }
                else
                {
                    Debug.LogWarning("Loaded");
                }

                AssetBundle bundle = www.assetBundle;

                // Names come back in the bundle's own form, which may differ in case and path from
                // what was typed into AssetName.
                string[] names = bundle.GetAllAssetNames();

                foreach(string s in names){
                    Debug.LogWarning(s);
                }

                AssetBundleRequest request = bundle.LoadAssetAsync(AssetName, typeof(GameObject));

                yield return request;

                GameObject obj = request.asset as GameObject;

                GameObject.Instantiate(obj);

                // Unloaded as in PrefabLoading, so the same bundle can be loaded again.
                bundle.Unload(false);

            } // memory is freed from the web stream (www.Dispose() gets called implicitly)
        }
    }
}
