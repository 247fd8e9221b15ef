using BepInEx;
using BepInEx.Configuration;
using Jotunn.Utils;
using Shared;
using UnityEngine;

namespace ValEx
{
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    [BepInDependency(Jotunn.Main.ModGuid)]
    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.Minor)]
    public class Core : BaseUnityPlugin
    {
        public const string PluginGUID = "TorraVex.ValEx";
        public const string PluginName = "ValheimExpanded";
        public const string PluginVersion = "0.5.3";

        /// <summary>
        /// Counted up by each module's Concept.
        /// </summary>
        public static int ModuleCount;

        private void Awake()
        {
            // The modules depend on the core, so both are ready before any module's Awake binds a setting.
            Registry.ConfigFile = Config;
            Registry.Assets = AssetBundleHelper.GetAssetBundleFromResources("valex_assets");
        }
    }

    /// <summary>
    /// The state that the core shares with API: its config file and its asset bundle.
    /// </summary>
    public static class Registry
    {
        public static ConfigFile ConfigFile { get; set; }
        public static AssetBundle Assets { get; set; }
    }
}
