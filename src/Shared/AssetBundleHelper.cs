using System;
using System.Reflection;
using UnityEngine;
using System.Linq;

namespace Shared
{
    class AssetBundleHelper
    {
        public static AssetBundle GetAssetBundleFromResources(string fileName)
        {
            var execAssembly = Assembly.GetExecutingAssembly();
            
            // Single throws if no resource name, or more than one, ends with fileName, so the
            // suffix must match exactly one embedded resource.
            var resourceName = execAssembly.GetManifestResourceNames()
                .Single(str => str.EndsWith(fileName));

            // The stream stays open: the bundle reads its assets from it for as long as it is loaded.
            var stream = execAssembly.GetManifestResourceStream(resourceName);

            return AssetBundle.LoadFromStream(stream);
        }
    }
}
