/*
 * Loads as a BepInEx plugin that binds an integer portal-range setting and uses a Harmony prefix
 * to write it into each TeleportWorld's m_activationRange before that Awake runs. It also
 * subscribes to Jotunn's vanilla-prefabs event to add one to Core.ModuleCount.
 */
using HarmonyLib;
using System.Reflection;
using BepInEx;
using BepInEx.Configuration;
using Jotunn.Managers;
using Jotunn.Utils;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn;
using ValEx;
using Shared;

using static ValEx.API;
using static ValEx.Registry;
using UnityObject = UnityEngine.Object;
using Object = System.Object;

using static ValEx.Mechanics;
using BepInEx.Bootstrap;

namespace ValEx
{
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    [BepInDependency(Jotunn.Main.ModGuid)]
    [BepInDependency(Core.PluginGUID)]
    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.Minor)]

    public class Mechanics : BaseUnityPlugin
    {
        //Module GUID
        public const string PluginGUID = "TorraVex.ValExMechanics";
        public const string PluginName = "ValheimExpanded: + Mechanics Module";
        public const string PluginVersion = "0.5.3";


        //Configuration
        //Portal range fix
        public static ConfigEntry<int> CE_TeleRange;


        //Patches
        //Fix portal range
        public static readonly Harmony patch_PortalRange = new Harmony("TorraVex.ValEx.TeleportRangeFix");

        private void Awake()
        {
            // Defaults to 5 meters; the int is turned into a float when written into the portal's
            // range field.
            CE_TeleRange = API.New.ConfigBind<int>("-1_Mechanics", "Teleport Range of Wooden Portals, in meters", 5, "Setting", true, false, "");
            Content.Patch_PortalRange();
            
            PrefabManager.OnVanillaPrefabsAvailable += Concept;

        }

        private void Concept()
        {
            Core.ModuleCount++;
            // The handler unsubscribes itself, so ModuleCount goes up by only one even if the
            // event fires again.
            PrefabManager.OnVanillaPrefabsAvailable -= Concept;
        }


        private static class Content
        {
            public static void Patch_PortalRange()
            {
                // The parameterless PatchAll finds the HarmonyPatch-attributed classes in the
                // calling assembly, which includes TeleportRangeFix below.
                patch_PortalRange.PatchAll();
            }

        }


        //Teleport Range Fix
        [HarmonyPatch(typeof(TeleportWorld), "Awake")]
        class TeleportRangeFix
        {
            static void Prefix(ref float ___m_activationRange)
            {
                // The triple-underscore parameter is Harmony's injection of the private field by
                // name. The config value is read on each Awake, so a changed value affects only
                // portals created after the change.
                ___m_activationRange = CE_TeleRange.Value;
                Jotunn.Logger.LogInfo("Current Portal Range:  " + ___m_activationRange);
            }
        }

    }

}
