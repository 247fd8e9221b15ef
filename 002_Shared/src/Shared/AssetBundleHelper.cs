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

            // The stream is disposed when the method returns, right after the bundle is loaded
            // from it.
            using (var stream = execAssembly.GetManifestResourceStream(resourceName))
            {

                return AssetBundle.LoadFromStream(stream);
            }
        }
    }
}
