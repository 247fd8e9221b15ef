/*
 * Registers a BepInEx plugin that, once Jotunn reports vanilla prefabs as available, adds crafted
 * materials, a glass building set and generated gear parts. Each group is switched on or off by
 * configuration. Awake only wires two handlers to PrefabManager.OnVanillaPrefabsAvailable: Concept
 * binds the group toggles into static ConfigEntry properties, then Features reads those toggles
 * and registers items and pieces through the ValEx API helpers. The order matters because Features
 * dereferences the entries Concept creates, and each handler detaches itself after running.
 * Features records what it registered in the static MaterialsEnabled and GearPartsEnabled lists
 * and logs both at the end.
 */
using BepInEx;
using BepInEx.Configuration;
using static ValEx.API;
using System.Collections.Generic;
using System.Security;
using System.Security.Permissions;
using UnityEngine;
using static ValEx.API.New;
using Jotunn.Entities;
using Jotunn.Managers;
using Jotunn.Utils;
using Jotunn.Configs;
using Logger = Jotunn.Logger;

#pragma warning disable CS0618
#pragma warning disable CS0436
#pragma warning disable CS8632
#pragma warning disable CS8603
#pragma warning disable CS8600
#pragma warning disable CS8602

namespace ValEx
{
    /// <summary>
    /// The hard dependency on ValEx.Core makes BepInEx load Core before this plugin and skip this
    /// plugin when Core is absent, which the calls into Core.ModuleCount and the API helpers rely
    /// on.
    /// </summary>
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    [BepInDependency(Jotunn.Main.ModGuid)]
    [BepInDependency(ValEx.Core.PluginGUID, BepInDependency.DependencyFlags.HardDependency)]
    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.Minor)]
    public class Materials : BaseUnityPlugin
    {
        public const string PluginGUID = "TorraVex.ValExMaterials";
        public const string PluginName = "ValheimExpanded: + Materials Module";
        public const string PluginVersion = "0.5.3";
        /// <summary>
        /// Group toggles for the material sets; they stay null until Concept binds them, so nothing
        /// may read them before the prefab event fires.
        /// </summary>
        public static ConfigEntry<bool> EssencesEnabled { get; set; }
        public static ConfigEntry<bool> GlassEnabled { get; set; }
        public static ConfigEntry<bool> MetalsEnabled { get; set; }
        public static ConfigEntry<bool> ScalesEnabled { get; set; }
        public static ConfigEntry<bool> CoinsEnabled { get; set; }
        /// <summary>
        /// Gates the tinker station and both generated gear-part loops in Features; bound in
        /// section 00_PreGen rather than 00_Materials.
        /// </summary>
        public static ConfigEntry<bool> GearPartsEnable { get; set; }
        /// <summary>
        /// One entry per enabled part set, e.g. "Wood", to which Features appends " -
        /// {Variation}{Set}_VE" for each part it registers; logged at the end of Features.
        /// </summary>
        public static List<string> GearPartsEnabled { get; set; } = new List<string>();
        /// <summary>
        /// Readable log lines, one or more per enabled material group, joined with newlines in the
        /// final log; the tabs and leading spaces only align that output.
        /// </summary>
        public static List<string> MaterialsEnabled { get; set; } = new List<string>();
        public static List<string> WoodEnabled { get; set; }
        public static List<string> FineWoodEnabled { get; set; }
        public static List<string> CoreWoodEnabled { get; set; }
        public static List<string> StoneEnabled { get; set; }
        public static List<string> FlintEnabled { get; set; }
        public static List<string> BoneEnabled { get; set; }
        public static List<string> PrimalEnabled { get; set; }
        public static List<string> BronzeEnabled { get; set; }
        public static List<string> AbyssalEnabled { get; set; }
        public static List<string> IronEnabled { get; set; }
        public static List<string> AncientEnabled { get; set; }
        public static List<string> SilverEnabled { get; set; }
        public static List<string> FangEnabled { get; set; }
        public static List<string> BlackmetalEnabled { get; set; }
        public static List<string> NeedleEnabled { get; set; }
        public static List<string> TitaniumEnabled { get; set; }
        public static List<string> SteelEnabled { get; set; }
        public static List<string> FromyrEnabled { get; set; }
        public static List<string> FlamyrEnabled { get; set; }
        public static List<string> LeatherEnabled { get; set; }
        public static List<string> DeerHideEnabled { get; set; }
        public static List<string> TrollHideEnabled { get; set; }
        public static List<string> WolfPeltEnabled { get; set; }
        public static List<string> LinenEnabled { get; set; }

        /// <summary>
        /// Scratch handles reused across the gear-part loops: each is overwritten by the binding
        /// for the current set or part, so after Features they hold only the last binding made, and
        /// they stay null when gear parts are disabled.
        /// </summary>
        public static ConfigEntry<bool> ContentEnabled { get; set; }
        public static ConfigEntry<bool> FeatureEnabled { get; set; }
        public static ConfigEntry<bool> FeatureWithConfigsEnabled { get; set; }

        /// <summary>
        /// Only subscribes handlers; no config is read here. Concept is added before Features, and
        /// a multicast event calls its handlers in subscription order, so the toggles exist by the
        /// time Features reads them.
        /// </summary>
        private void Awake() {
            PrefabManager.OnVanillaPrefabsAvailable += Content.Concept;
            // Swapping these two subscriptions would make Features read EssencesEnabled while it
            // is still null and throw a NullReferenceException.
            PrefabManager.OnVanillaPrefabsAvailable += Content.Features;
        }
         
        /// <summary>
        /// Static holder for the two event handlers; it keeps no state of its own and writes to the
        /// outer class's static properties.
        /// </summary>
        public static class Content {

            /// <summary>
            /// Binds the six group toggles, each defaulting to true, and increments
            /// Core.ModuleCount. It unsubscribes itself at the end so a later raise of the event
            /// neither counts the module again nor rebinds.
            /// </summary>
            public static void Concept()
            {
                // Because Concept detaches itself below, this runs once and adds one for this
                // module.
                Core.ModuleCount++;
                EssencesEnabled = API.New.ConfigBind<bool>("00_Materials", "Essences", true, "Setting", recall: true);
                GlassEnabled = API.New.ConfigBind<bool>("00_Materials", "Glass", true, "Setting", recall: true);
                MetalsEnabled = API.New.ConfigBind<bool>("00_Materials", "Metals", true, "Setting", recall: true);
                ScalesEnabled = API.New.ConfigBind<bool>("00_Materials", "Scales", true, "Setting", recall: true);
                CoinsEnabled = API.New.ConfigBind<bool>("00_Materials", "Coins", true, "Setting", recall: true);
                // Unlike the material toggles this one goes to section 00_PreGen with the "Parts"
                // category, alongside the per-set and per-part toggles bound in Features.
                GearPartsEnable = API.New.ConfigBind<bool>("00_PreGen", "Enable GearParts", true, "", recall: true, category: "Parts");
                // Removing a handler while the event is being raised does not change the
                // invocation list already running, so Features is still called in this same raise.
                PrefabManager.OnVanillaPrefabsAvailable -= Concept;
            }
            /// <summary>
            /// Registers content group by group: essences, metals, scales, coins, glass items,
            /// glass pieces, then gear parts. Each block runs only when its toggle's value is true.
            /// Later groups name items of earlier ones as ingredients (EssenceFromyr_VE,
            /// Titanium_VE, Steel_VE and others), and the toggles are independent of each other, so
            /// a maintainer changing one group must check recipes in the others that name its
            /// items.
            /// </summary>
            public static void Features()
            {
                Logger.LogWarning("[Preparing Materials From Configuration Files, please be patient...]");

                if (EssencesEnabled.Value == true)
                {   
                    // Item names follow the first two arguments joined with the "_VE" tag:
                    // ("Essence", "Fromyr", ..., "_VE") matches EssenceFromyr_VE, the name used as
                    // an ingredient here and in the log line below. Flamyr essence takes five
                    // Fromyr essences plus five TrophyGoblinKing.
                    new BasicItem().WithConfigs("Essence", "Flamyr", "AncientSeed", 1, "piece_artisanstation", 1, "_VE", true, 0, true,
                    new RequirementConfig { Item = "TrophyGoblinKing", Amount = 5 }, 
                    new RequirementConfig { Item = "EssenceFromyr_VE", Amount = 5 });

                    // Fromyr essence needs five YagluthDrop and is the base of the essence chain
                    // that the metals, scales and coins draw on.
                    new BasicItem().WithConfigs("Essence", "Fromyr", "AncientSeed", 1, "piece_artisanstation", 1, "_VE", true, 0, true,
                    new RequirementConfig { Item = "YagluthDrop", Amount = 5 });

                    // Only feeds the summary log; registration already happened in the calls
                    // above.
                    MaterialsEnabled.Add("Essences                  - EssenceFromyr_VE\tEssenceFlamyr_VE");
                }

                if (MetalsEnabled.Value == true)
                {
                    // Metals form a chain, each step consuming the previous one: HeatedIron_VE (2
                    // Iron, 4 Coal) feeds Titanium_VE, which feeds Steel_VE. An empty first string
                    // gives an unprefixed name, so this item is HeatedIron_VE.
                    new BasicItem().WithConfigs("", "HeatedIron", "Iron", 1, "forge", 3, "_VE", true, 0, true,
                    new RequirementConfig { Item = "Iron", Amount = 2 }, 
                    new RequirementConfig { Item = "Coal", Amount = 4 });

                    new BasicItem().WithConfigs("", "Titanium", "Iron", 1, "forge", 4, "_VE", true, 0, true, 
                    new RequirementConfig { Item = "HeatedIron_VE", Amount = 2 }, 
                    new RequirementConfig { Item = "IronScrap", Amount = 2 });

                    new BasicItem().WithConfigs("", "Steel", "Iron", 1, "forge", 5, "_VE", true, 0, true, 
                    new RequirementConfig { Item = "Titanium_VE", Amount = 1 }, 
                    new RequirementConfig { Item = "IronScrap", Amount = 2 }, 
                    new RequirementConfig { Item = "Resin", Amount = 2 });

                    // Fromyr_VE joins Steel_VE with Silver, FreezeGland and four Fromyr essences
                    // at the artisan station rather than the forge.
                    new BasicItem().WithConfigs("", "Fromyr", "Iron", 1, "piece_artisanstation", 1, "_VE", true, 0, true, 
                    new RequirementConfig { Item = "Steel_VE", Amount = 1 }, 
                    new RequirementConfig { Item = "Silver", Amount = 4 }, 
                    new RequirementConfig { Item = "FreezeGland", Amount = 2 }, 
                    new RequirementConfig { Item = "EssenceFromyr_VE", Amount = 4 });

                    // Flamyr_VE sits at the end of the chain, needing Steel_VE, Fromyr_VE,
                    // HeatedIron_VE and four Flamyr essences.
                    new BasicItem().WithConfigs("", "Flamyr", "Iron", 1, "piece_artisanstation", 1, "_VE", true, 0, true,
                    new RequirementConfig { Item = "Steel_VE", Amount = 1 },
                    new RequirementConfig { Item = "Fromyr_VE", Amount = 1 },
                    new RequirementConfig { Item = "HeatedIron_VE", Amount = 2 },
                    new RequirementConfig { Item = "EssenceFlamyr_VE", Amount = 4 });

                    MaterialsEnabled.Add("Metals                    - HeatedIron_VE\tTitanium_VE\t\tSteel_VE");
                    MaterialsEnabled.Add("                          - Fromyr_VE\t\tFlamyr_VE");
                }

                if (ScalesEnabled.Value == true)
                {
                    // Each scale costs two units of its source material plus one SerpentScale at
                    // the forge. ScaleFromyr_VE and ScaleFlamyr_VE take one essence instead of two
                    // source units, and ScaleFromyr_VE takes two SerpentScale.
                    new BasicItem().WithConfigs("Scale", "Bone", "SerpentScale", 1, "forge", 5, "_VE", true, 0, true,
                    new RequirementConfig { Item = "BoneFragments", Amount = 2 }, 
                    new RequirementConfig { Item = "SerpentScale", Amount = 1 });

                    new BasicItem().WithConfigs("Scale", "Bronze", "SerpentScale", 1, "forge", 5, "_VE", true, 0, true,
                    new RequirementConfig { Item = "Bronze", Amount = 2 }, 
                    new RequirementConfig { Item = "SerpentScale", Amount = 1 });

                    new BasicItem().WithConfigs("Scale", "Abyssal", "SerpentScale", 1, "forge", 5, "_VE", true, 0, true,
                    new RequirementConfig { Item = "Chitin", Amount = 2 }, 
                    new RequirementConfig { Item = "SerpentScale", Amount = 1 });

                    new BasicItem().WithConfigs("Scale", "Iron", "SerpentScale", 1, "forge", 5, "_VE", true, 0, true,
                    new RequirementConfig { Item = "Iron", Amount = 2 }, 
                    new RequirementConfig { Item = "SerpentScale", Amount = 1 });

                    new BasicItem().WithConfigs("Scale", "Ancient", "SerpentScale", 1, "forge", 5, "_VE", true, 0, true,
                    new RequirementConfig { Item = "ElderBark", Amount = 2 }, 
                    new RequirementConfig { Item = "SerpentScale", Amount = 1 });

                    new BasicItem().WithConfigs("Scale", "Silver", "SerpentScale", 1, "forge", 5, "_VE", true, 0, true,
                    new RequirementConfig { Item = "Silver", Amount = 2 }, 
                    new RequirementConfig { Item = "SerpentScale", Amount = 1 });

                    new BasicItem().WithConfigs("Scale", "BlackMetal", "SerpentScale", 1, "forge", 5, "_VE", true, 0, true,
                    new RequirementConfig { Item = "BlackMetal", Amount = 2 }, 
                    new RequirementConfig { Item = "SerpentScale", Amount = 1 });

                    // Titanium and Steel scales consume the metals from the Metals block as their
                    // source material.
                    new BasicItem().WithConfigs("Scale", "Titanium", "SerpentScale", 1, "forge", 5, "_VE", true, 0, true,
                    new RequirementConfig { Item = "Titanium_VE", Amount = 2 }, 
                    new RequirementConfig { Item = "SerpentScale", Amount = 1 });

                    new BasicItem().WithConfigs("Scale", "Steel", "SerpentScale", 1, "forge", 5, "_VE", true, 0, true, 
                    new RequirementConfig { Item = "Steel_VE", Amount = 2 },
                    new RequirementConfig { Item = "SerpentScale", Amount = 1 });

                    new BasicItem().WithConfigs("Scale", "Fromyr", "SerpentScale", 1, "forge", 5, "_VE", true, 0, true,
                    new RequirementConfig { Item = "EssenceFromyr_VE", Amount = 1 },
                    new RequirementConfig { Item = "SerpentScale", Amount = 2 });

                    new BasicItem().WithConfigs("Scale", "Flamyr", "SerpentScale", 1, "forge", 5, "_VE", true, 0, true,
                    new RequirementConfig { Item = "EssenceFlamyr_VE", Amount = 1 },
                    new RequirementConfig { Item = "SerpentScale", Amount = 1 });

                    MaterialsEnabled.Add("Scales                    - ScaleBone_VE\tScaleBronze_VE\t\tScaleAbyssal_VE");
                    MaterialsEnabled.Add("                            ScaleIron_VE\tScaleAncient_VE\t\tScaleSilver_VE");
                    MaterialsEnabled.Add("                            ScaleTitanium_VE\tScaleBlackMetal_VE\tScaleSteel_VE");
                    MaterialsEnabled.Add("                            ScaleFromyr_VE\tScaleFlamyr_VE");
                }

                if (CoinsEnabled.Value == true)
                {
                    // Coins cost five of the matching material; only bone coins use the workbench,
                    // the rest the forge.
                    new BasicItem().WithConfigs("Coins", "Bone", "Coins", 1, "piece_workbench", 1, "_VE", true, 0, 
                    true, new RequirementConfig { Item = "BoneFragments", Amount = 5 });

                    new BasicItem().WithConfigs("Coins", "Bronze", "Coins", 1, "forge", 1, "_VE", true, 0, 
                    true, new RequirementConfig { Item = "Bronze", Amount = 5 });

                    new BasicItem().WithConfigs("Coins", "Iron", "Coins", 1, "forge", 1, "_VE", true, 0, 
                    true, new RequirementConfig { Item = "Iron", Amount = 5 });

                    new BasicItem().WithConfigs("Coins", "Silver", "Coins", 1, "forge", 1, "_VE", true, 0, 
                    true, new RequirementConfig { Item = "Silver", Amount = 5 });

                    new BasicItem().WithConfigs("Coins", "BlackMetal", "Coins", 1, "forge", 1, "_VE", true, 0, 
                    true, new RequirementConfig { Item = "BlackMetal", Amount = 5 });

                    new BasicItem().WithConfigs("Coins", "Titanium", "Coins", 1, "forge", 1, "_VE", true, 0, 
                    true, new RequirementConfig { Item = "Titanium_VE", Amount = 5 });

                    new BasicItem().WithConfigs("Coins", "Steel", "Coins", 1, "forge", 1, "_VE", true, 0, 
                    true, new RequirementConfig { Item = "Steel_VE", Amount = 5 });

                    // The Fromyr and Flamyr coins are made from five CoinsSteel_VE plus one
                    // essence at the artisan station, so they build on the steel coin recipe
                    // above.
                    new BasicItem().WithConfigs("Coins", "Fromyr", "Coins", 1, "piece_artisanstation", 1, "_VE", true, 0, 
                    true, new RequirementConfig { Item = "CoinsSteel_VE", Amount = 5 },
                    new RequirementConfig { Item = "EssenceFromyr_VE", Amount = 1 });

                    new BasicItem().WithConfigs("Coins", "Flamyr", "Coins", 1, "piece_artisanstation", 1, "_VE", true, 0, 
                    true, new RequirementConfig { Item = "CoinsSteel_VE", Amount = 5 },
                    new RequirementConfig { Item = "EssenceFlamyr_VE", Amount = 1 });

                    MaterialsEnabled.Add("Coins                     - CoinsBone_VE\tCoinsBronze_VE\t\tCoinsIron_VE,");
                    MaterialsEnabled.Add("                            CoinsSilver_VE\tCoinsBlackMetal_VE\tCoinsTitanium_VE,");
                    MaterialsEnabled.Add("                            CoinsSteel_VE\tCoinsFromyr_VE\t\tCoinsFlamyr_VE");
                }

                if (GlassEnabled.Value == true)
                {
                    // Glass is made in two steps: 2 Stone and 2 Resin make SlagGlass_VE at the
                    // stonecutter, then 2 SlagGlass_VE make Glass_VE, which every glass build
                    // piece below names.
                    new BasicItem().WithConfigs("Slag", "Glass", "Flint", 1, "piece_stonecutter", 3, "_VE", true, 0, true,
                    new RequirementConfig { Item = "Stone", Amount = 2 },
                    new RequirementConfig { Item = "Resin", Amount = 2 });

                    new BasicItem().WithConfigs("", "Glass", "Iron", 1, "piece_stonecutter", 1, "_VE", true, 0, true, 
                    new RequirementConfig { Item = "SlagGlass_VE", Amount = 2 });

                    MaterialsEnabled.Add("Glass                     - SlagGlass_VE\tGlass_VE");
                }

                // A second check of the same toggle registers the build pieces, after Glass_VE has
                // been declared in the block above.
                if (GlassEnabled.Value == true)
                {
                    // Each call pairs a new Glass_ piece name with an existing vanilla piece name,
                    // the Hammer, an icon name, the workbench and Glass_VE; the pieces differ only
                    // in these names.
                    new BuildPiece().WithConfigs("Glass_Door", "wood_door", "Glass", "Hammer", "", "icon_glassdoor", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Wall_Half", "wood_wall_half", "Glass", "Hammer", "", "icon_glasswallhalf", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Wall", "woodwall", "Glass", "Hammer", "", "icon_glasswall", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Roof_45", "wood_roof_45", "Glass", "Hammer", "", "icon_glassroof45", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Roof", "wood_roof", "Glass", "Hammer", "", "icon_glassroof26", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Wall_Roof_45", "wood_wall_roof_45", "Glass", "Hammer", "", "icon_glasswallroof45", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Wall_Roof", "wood_wall_roof", "Glass", "Hammer", "", "icon_glasswallroof26", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Floor", "wood_floor", "Glass", "Hammer", "", "icon_glasswoodfloor", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Floor_1x1", "wood_floor_1x1", "Glass", "Hammer", "", "icon_glasswoodfloor1x1", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Gate", "wood_gate", "Glass", "Hammer", "", "icon_glassgate", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Stair", "wood_stair", "Glass", "Hammer", "", "icon_glassstepstairs", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Step_Ladder", "wood_stepladder", "Glass", "Hammer", "", "icon_glassstepladder", "piece_workbench", "Glass_VE");                    
                    new BuildPiece().WithConfigs("Glass_Roof_Top_45", "wood_roof_top_45", "Glass", "Hammer", "", "icon_glassrooftop45", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_OCorner_45", "wood_roof_ocorner_45", "Glass", "Hammer", "", "icon_glassocorner45", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_ICorner_45", "wood_roof_icorner_45", "Glass", "Hammer", "", "icon_glassicorner45", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Roof_Top", "wood_roof_top", "Glass", "Hammer", "", "icon_glassrooftop26", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Roof_OCorner", "wood_roof_ocorner", "Glass", "Hammer", "", "icon_glassocorner26", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Roof_ICorner", "wood_roof_icorner", "Glass", "Hammer", "", "icon_glassicorner26", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Pole", "wood_pole", "Glass", "Hammer", "", "icon_glasspole", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Pole2", "wood_pole2", "Glass", "Hammer", "", "icon_glasspole2", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Beam1", "wood_beam_1", "Glass", "Hammer", "", "icon_glassbeam", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Beam", "wood_beam", "Glass", "Hammer", "", "icon_glassbeam2", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Beam26", "wood_beam_26", "Glass", "Hammer", "", "icon_glassbeam26", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Beam45", "wood_beam_45", "Glass", "Hammer", "", "icon_glassbeam45", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_StrongPole", "woodiron_pole", "Glass", "Hammer", "", "icon_glassironbeam", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_StrongBeam", "woodiron_beam", "Glass", "Hammer", "", "icon_glassironbeam2", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Dragon", "wood_dragon1", "Glass", "Hammer", "", "icon_glassdragon", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_StakeWall", "stake_wall", "Glass", "Hammer", "", "icon_glassstakewall", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_SharpStakes", "piece_sharpstakes", "Glass", "Hammer", "", "icon_glasssharpstakes", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Pillar", "stone_pillar", "Glass", "Hammer", "", "icon_glasspillar", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Arch", "stone_arch", "Glass", "Hammer", "", "icon_glassarch", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_StrongGrate", "iron_grate", "Glass", "Hammer", "", "icon_glassirondoor", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_ThickStairs", "stone_stair", "Glass", "Hammer", "", "icon_glassthickstairs", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Bed", "bed", "Glass", "Hammer", "", "icon_glassbed", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_Portal", "portal_wood", "Glass", "Hammer", "", "icon_glassportal", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_GuardStone", "guard_stone", "Glass", "Hammer", "", "icon_glassguardstone", "piece_workbench", "Glass_VE");
                    new BuildPiece().WithConfigs("Glass_MayPole", "piece_maypole", "Glass", "Hammer", "", "icon_glassmaypole", "piece_workbench", "Glass_VE");
                    
                    MaterialsEnabled.Add("Building Sets             - Glass Building Set [Basic] v1.1");
                }

                // Gear parts: a tinker station piece, then two generated loops over material sets
                // and part variations, each level gated by its own config toggle.
                if(GearPartsEnable.Value == true)
                {
                    // Declares piece_tinkerstation, the station every generated gear part is
                    // assigned through GP_station below.
                    new BuildPiece().WithConfigs("piece_tinkerstation", "piece_workbench", "Wood", "Hammer", "A Tinkerer's Station", "icon_glassmaypole", "piece_workbench", "Wood", 10);

                    // Passed to each GearPart as its tag and appended to each logged part name.
                    string _modTag = "_VE";

                    // The order of this list matters: index a selects the ingredients in the a ==
                    // 0 to a == 18 branches and the config section number, so inserting or
                    // reordering an entry shifts both.
                    List<string> PreGenPartList = new List<string>
                    {
                        { "Wood" },
                        { "FineWood" },
                        { "CoreWood" },
                        { "Stone" },
                        { "Flint" },
                        { "Bone" },
                        { "Primal" },
                        { "Bronze" },
                        { "Abyssal" },
                        { "Iron" },
                        { "Ancient" },
                        { "Silver" },
                        { "Fang" },
                        { "Blackmetal" },
                        { "Needle" },
                        { "Titanium" },
                        { "Steel" },
                        { "Fromyr" },
                        { "Flamyr" },
                    };
                    // Parallel lists indexed by b: both must keep eleven entries in matching
                    // order, because the loop reads PreGenVariationItemBList[b] for each variation
                    // and the b == branches set amounts by position.
                    List<string> PreGenVariationList = new List<string> { "Nails", "Screws", "SmallPlate", "Plate", "LargePlate", "ShortRod", "Rod", "LongRod", "ShortBlade", "Blade", "LongBlade" };
                    List<string> PreGenVariationItemBList = new List<string> { "BronzeNails", "BronzeNails", "DeerHide", "WolfPelt", "TrollHide", "Wood", "FineWood", "RoundLog", "Needle", "Needle", "Needle" };

                    for (int a = 0; a < PreGenPartList.Count; a++)
                    {
                        string setNumber;
                        // Zero-pads to two digits so sections sort in list order: a = 0 gives
                        // "01_Wood", a = 8 gives "09_Abyssal", a = 9 gives "10_Iron" and a = 18
                        // gives "19_Flamyr".
                        if (a + 1 < 10) { setNumber = $"0{a + 1}"; }
                        else { setNumber = $"{a + 1}"; }

                        // Set-level switch; when false, none of this set's parts are bound or
                        // registered and the set name is not added to GearPartsEnabled.
                        ContentEnabled = ValEx.API.New.ConfigBind<bool>($"{setNumber}_{PreGenPartList[a]}", $"Generate Part Set", true, "", recall: true, category: "Parts"); 
                        if (ContentEnabled.Value == true)
                        {
                            // Adds the set name before the inner loop so that the append at the
                            // end of each part iteration lands on this entry, the last in the
                            // list.
                            GearPartsEnabled.Add(PreGenPartList[a]);
                            // Both per-part toggles are bound before the Generate Part check, so
                            // the config file lists every variation of an enabled set even when
                            // the part is skipped.
                            for (int b = 0; b < PreGenVariationList.Count; b++)
                            {
                                // Both per-part toggles share one section, e.g. "10_Iron.Nails",
                                // with keys Generate Part (default true) and Generate Configs
                                // (default false).
                                FeatureEnabled = ValEx.API.New.ConfigBind<bool>($"{setNumber}_{PreGenPartList[a]}.{PreGenVariationList[b]}", $"Generate Part", true, "", recall: true, category: "Parts"); 
                                FeatureWithConfigsEnabled = ValEx.API.New.ConfigBind<bool>($"{setNumber}_{PreGenPartList[a]}.{PreGenVariationList[b]}", $"Generate Configs", false, "", recall: true, category: "Parts"); 
                                if (FeatureEnabled.Value == true)
                                {
                                    // GearPart
                                    string GP_station = "piece_tinkerstation";
                                    // Defaults before the set and variation branches overwrite
                                    // them; slots 3 and 4 are never changed, so every part carries
                                    // Wood at amount 0 there, and all per-level amounts stay 0.
                                    int GP_minStationLevel = 1;
                                    int GP_amount = 1;
                                    bool GP_teleportable = true;
                                    int GP_value = 0;
                                    string GP_slot1Item = "Wood";
                                    int GP_slot1Amount = 0;
                                    int GP_slot1AmountPerLevel = 0;
                                    string GP_slot2Item = "Wood";
                                    int GP_slot2Amount = 0;
                                    int GP_slot2AmountPerLevel = 0;
                                    string GP_slot3Item = "Wood";
                                    int GP_slot3Amount = 0;
                                    int GP_slot3AmountPerLevel = 0;
                                    string GP_slot4Item = "Wood";
                                    int GP_slot4Amount = 0;
                                    int GP_slot4AmountPerLevel = 0;
                                    
                                    // Parts
                                    if (a == 0)
                                    {
                                        // Slot 1 holds the set's main material and slot 2 a
                                        // secondary one, often the previous tier's material (Iron
                                        // uses Bronze, Silver uses Iron). The branches are
                                        // separate ifs, but a matches exactly one.
                                        GP_slot1Item = "Wood";
                                        GP_slot2Item = "Resin";
                                    }
                                    if (a == 1)
                                    {
                                        GP_slot1Item = "FineWood";
                                        GP_slot2Item = "Resin";
                                    }
                                    if (a == 2)
                                    {
                                        // The CoreWood set uses RoundLog as its main material.
                                        GP_slot1Item = "RoundLog";
                                        GP_slot2Item = "Resin";
                                    }
                                    if (a == 3)
                                    {
                                        GP_slot1Item = "Stone";
                                        GP_slot2Item = "Resin";
                                    }
                                    if (a == 4)
                                    {
                                        GP_slot1Item = "Flint";
                                        GP_slot2Item = "Stone";
                                    }
                                    if (a == 5)
                                    {
                                        GP_slot1Item = "BoneFragments";
                                        GP_slot2Item = "Flint";
                                    }
                                    if (a == 6)
                                    {
                                        GP_slot1Item = "TrollHide";
                                        GP_slot2Item = "BoneFragments";
                                    }
                                    if (a == 7)
                                    {
                                        // Only the Bronze, Iron, Silver, Blackmetal, Titanium and
                                        // Steel sets (a = 7, 9, 11, 13, 15, 16) mark their parts
                                        // non-teleportable; every other set keeps the default
                                        // true.
                                        GP_teleportable = false;
                                        GP_slot1Item = "Bronze";
                                        GP_slot2Item = "Flint";
                                    }
                                    if (a == 8)
                                    {
                                        GP_slot1Item = "Chitin";
                                        GP_slot2Item = "BoneFragments";
                                    }
                                    if (a == 9)
                                    {
                                        GP_teleportable = false;
                                        GP_slot1Item = "Iron";
                                        GP_slot2Item = "Bronze";
                                    }
                                    if (a == 10)
                                    {
                                        GP_slot1Item = "ElderBark";
                                        GP_slot2Item = "Iron";
                                    }
                                    if (a == 11)
                                    {
                                        GP_teleportable = false;
                                        GP_slot1Item = "Silver";
                                        GP_slot2Item = "Iron";
                                    }
                                    if (a == 12)
                                    {
                                        GP_slot1Item = "WolfFang";
                                        GP_slot2Item = "Silver";
                                    }
                                    if (a == 13)
                                    {
                                        GP_teleportable = false;
                                        GP_slot1Item = "BlackMetal";
                                        GP_slot2Item = "Silver";
                                    }
                                    if (a == 14)
                                    {
                                        GP_slot1Item = "Needle";
                                        GP_slot2Item = "BlackMetal";
                                    }
                                    if (a == 15)
                                    {
                                        GP_teleportable = false;
                                        GP_slot1Item = "Titanium_VE";
                                        GP_slot2Item = "BlackMetal";
                                    }
                                    if (a == 16)
                                    {
                                        GP_teleportable = false;
                                        GP_slot1Item = "Steel_VE";
                                        GP_slot2Item = "Titanium_VE";
                                    }
                                    if (a == 17)
                                    {
                                        GP_slot1Item = "EssenceFromyr_VE";
                                        GP_slot2Item = "Steel_VE";
                                    }
                                    if (a == 18)
                                    {
                                        GP_slot1Item = "EssenceFlamyr_VE";
                                        GP_slot2Item = "Fromyr_VE";
                                    }

                                    // Variations
                                    if (b == 0)
                                    {
                                        // Variations set only amounts: Nails yield 10 per craft
                                        // for 1+1 ingredients, Screws 5, SmallPlate 4 for 2+1,
                                        // Plate 2 for 3+2; b = 4 to 10 leave GP_amount at 1.
                                        // Example: Iron Nails (a = 9, b = 0) costs 1 Iron and 1
                                        // Bronze, yields 10 and is not teleportable.
                                        GP_slot1Amount = 1;
                                        GP_slot2Amount = 1;
                                        GP_amount = 10;
                                    }
                                    if (b == 1)
                                    {
                                        GP_slot1Amount = 1;
                                        GP_slot2Amount = 1;
                                        GP_amount = 5;
                                    }
                                    if (b == 2)
                                    {
                                        GP_slot1Amount = 2;
                                        GP_slot2Amount = 1;
                                        GP_amount = 4;
                                    }
                                    if (b == 3)
                                    {
                                        GP_slot1Amount = 3;
                                        GP_slot2Amount = 2;
                                        GP_amount = 2;
                                    }
                                    if (b == 4)
                                    {
                                        GP_slot1Amount = 3;
                                        GP_slot2Amount = 2;
                                    }
                                    if (b == 5)
                                    {
                                        GP_slot1Amount = 1;
                                        GP_slot2Amount = 1;
                                    }
                                    if (b == 6)
                                    {
                                        GP_slot1Amount = 2;
                                        GP_slot2Amount = 1;
                                    }
                                    if (b == 7)
                                    {
                                        GP_slot1Amount = 2;
                                        GP_slot2Amount = 2;
                                    }
                                    if (b == 8)
                                    {
                                        GP_slot1Amount = 2;
                                        GP_slot2Amount = 1;
                                    }
                                    if (b == 9)
                                    {
                                        GP_slot1Amount = 3;
                                        GP_slot2Amount = 1;
                                    }
                                    if (b == 10)
                                    {
                                        GP_slot1Amount = 3;
                                        GP_slot2Amount = 2;
                                    }


                                    // Copies the locals onto a new GearPart; the slot and amount
                                    // fields are set before WithConfigs or WithoutConfigs is
                                    // called, since those calls receive only names and tags.
                                    GearPart gearPart = new GearPart();
                                    gearPart.Station = GP_station;
                                    gearPart.MinStationLevel = GP_minStationLevel;
                                    gearPart.Value = GP_value;
                                    gearPart.Teleportable = GP_teleportable;
                                    gearPart.Amount = GP_amount;
                                    gearPart.Slot1Item = GP_slot1Item;
                                    gearPart.Slot1Amount = GP_slot1Amount;
                                    gearPart.Slot1AmountPerLevel = GP_slot1AmountPerLevel;
                                    gearPart.Slot2Item = GP_slot2Item;
                                    gearPart.Slot2Amount = GP_slot2Amount;
                                    gearPart.Slot2AmountPerLevel = GP_slot2AmountPerLevel;
                                    gearPart.Slot3Item = GP_slot3Item;
                                    gearPart.Slot3Amount = GP_slot3Amount;
                                    gearPart.Slot3AmountPerLevel = GP_slot3AmountPerLevel;
                                    gearPart.Slot4Item = GP_slot4Item;
                                    gearPart.Slot4Amount = GP_slot4Amount;
                                    gearPart.Slot4AmountPerLevel = GP_slot4AmountPerLevel;
                                    // Generate Configs chooses between the two registration calls;
                                    // both receive the set name, variation name, the variation's
                                    // entry from PreGenVariationItemBList, the tag and the set
                                    // number.
                                    if(FeatureWithConfigsEnabled.Value == true)
                                    {
                                        gearPart.WithConfigs(PreGenPartList[a], PreGenVariationList[b], PreGenVariationItemBList[b], _modTag, setNumber, true);
                                    }
                                    else
                                    {
                                        gearPart.WithoutConfigs(PreGenPartList[a], PreGenVariationList[b], PreGenVariationItemBList[b], _modTag, setNumber, true);
                                    }

                                    // Appends to the current set's entry: Insert at the string's
                                    // own Length adds to the end, so "Iron" becomes "Iron -
                                    // NailsIron_VE", then "Iron - NailsIron_VE - ScrewsIron_VE".
                                    // Parts turned off by Generate Part are left out.
                                    GearPartsEnabled[GearPartsEnabled.Count - 1] = GearPartsEnabled[GearPartsEnabled.Count - 1].Insert(GearPartsEnabled[GearPartsEnabled.Count - 1].Length, $" - {PreGenVariationList[b]}{PreGenPartList[a]}{_modTag}");
                                }
                            }
                        }
                    }
                    // Second generated group: five hide and fabric sets with four variations each,
                    // reusing the same list variables and the same GearPart flow.
                    PreGenPartList = new List<string>
                    {
                        { "Leather" },
                        { "DeerHide" },
                        { "TrollHide" },
                        { "WolfPelt" },
                        { "Linen" },
                    };
                    // Again parallel by index b; both lists have four entries.
                    PreGenVariationList = new List<string> { "Binding", "Grip", "Strap", "Square" };
                    PreGenVariationItemBList = new List<string> { "BoneFragments", "LinenThread", "DeerHide", "TrollHide" };

                    for (int a = 0; a < PreGenPartList.Count; a++)
                    {
                        // Numbers continue after the first group without padding: a = 0 gives
                        // "20_Leather" and a = 4 gives "24_Linen".
                        string setNumber = $"{a + 20}";
                        // Same set-level switch as the first loop, in sections such as
                        // "21_DeerHide".
                        ContentEnabled = ValEx.API.New.ConfigBind<bool>($"{setNumber}_{PreGenPartList[a]}", $"Generate Part Set", true, "", recall: true, category: "Parts");
                        if (ContentEnabled.Value == true)
                        {
                            GearPartsEnabled.Add(PreGenPartList[a]);
                            for (int b = 0; b < PreGenVariationList.Count; b++)
                            {
                                FeatureEnabled = ValEx.API.New.ConfigBind<bool>($"{setNumber}_{PreGenPartList[a]}.{PreGenVariationList[b]}", $"Generate Part", true, "", recall: true, category: "Parts");
                                FeatureWithConfigsEnabled = ValEx.API.New.ConfigBind<bool>($"{setNumber}_{PreGenPartList[a]}.{PreGenVariationList[b]}", $"Generate Configs", false, "", recall: true, category: "Parts");
                                if (FeatureEnabled.Value == true)
                                {
                                    // GearPart
                                    string GP_station = "piece_tinkerstation";
                                    // GP_amount stays 1 and teleportable stays true for these
                                    // sets, since no branch in this loop changes them.
                                    int GP_minStationLevel = 1;
                                    int GP_amount = 1;
                                    bool GP_teleportable = true;
                                    int GP_value = 0;
                                    string GP_slot1Item = "Wood";
                                    int GP_slot1Amount = 0;
                                    int GP_slot1AmountPerLevel = 0;
                                    string GP_slot2Item = "Wood";
                                    int GP_slot2Amount = 0;
                                    int GP_slot2AmountPerLevel = 0;
                                    string GP_slot3Item = "Wood";
                                    int GP_slot3Amount = 0;
                                    int GP_slot3AmountPerLevel = 0;
                                    string GP_slot4Item = "Wood";
                                    int GP_slot4Amount = 0;
                                    int GP_slot4AmountPerLevel = 0;

                                    // Parts
                                    if (a == 0)
                                    {
                                        // Every set pairs its own hide or thread with Resin in
                                        // slot 2; the Leather set uses LeatherScraps.
                                        GP_slot1Item = "LeatherScraps";
                                        GP_slot2Item = "Resin";
                                    }
                                    if (a == 1)
                                    {
                                        GP_slot1Item = "DeerHide";
                                        GP_slot2Item = "Resin";
                                    }
                                    if (a == 2)
                                    {
                                        GP_slot1Item = "TrollHide";
                                        GP_slot2Item = "Resin";
                                    }
                                    if (a == 3)
                                    {
                                        GP_slot1Item = "WolfPelt";
                                        GP_slot2Item = "Resin";
                                    }
                                    if (a == 4)
                                    {
                                        GP_slot1Item = "LinenThread";
                                        GP_slot2Item = "Resin";
                                    }

                                    // Variations
                                    if (b == 0)
                                    {
                                        // Binding costs 3+2, Grip 2+1, Strap 1+1, Square 4+3; e.g.
                                        // a DeerHide Square (a = 1, b = 3) takes 4 DeerHide and 3
                                        // Resin for one part.
                                        GP_slot1Amount = 3;
                                        GP_slot2Amount = 2;
                                    }
                                    if (b == 1)
                                    {
                                        GP_slot1Amount = 2;
                                        GP_slot2Amount = 1;
                                    }
                                    if (b == 2)
                                    {
                                        GP_slot1Amount = 1;
                                        GP_slot2Amount = 1;
                                    }
                                    if (b == 3)
                                    {
                                        GP_slot1Amount = 4;
                                        GP_slot2Amount = 3;
                                    }

                                    // Built the same way as in the first loop, with only the two
                                    // ingredient slots carrying nonzero amounts.
                                    GearPart gearPart = new GearPart();
                                    gearPart.Station = GP_station;
                                    gearPart.MinStationLevel = GP_minStationLevel;
                                    gearPart.Value = GP_value;
                                    gearPart.Teleportable = GP_teleportable;
                                    gearPart.Amount = GP_amount;
                                    gearPart.Slot1Item = GP_slot1Item;
                                    gearPart.Slot1Amount = GP_slot1Amount;
                                    gearPart.Slot1AmountPerLevel = GP_slot1AmountPerLevel;
                                    gearPart.Slot2Item = GP_slot2Item;
                                    gearPart.Slot2Amount = GP_slot2Amount;
                                    gearPart.Slot2AmountPerLevel = GP_slot2AmountPerLevel;
                                    gearPart.Slot3Item = GP_slot3Item;
                                    gearPart.Slot3Amount = GP_slot3Amount;
                                    gearPart.Slot3AmountPerLevel = GP_slot3AmountPerLevel;
                                    gearPart.Slot4Item = GP_slot4Item;
                                    gearPart.Slot4Amount = GP_slot4Amount;
                                    gearPart.Slot4AmountPerLevel = GP_slot4AmountPerLevel;
                                    if (FeatureWithConfigsEnabled.Value == true) 
                                    {
                                        gearPart.WithConfigs(PreGenPartList[a], PreGenVariationList[b], PreGenVariationItemBList[b], _modTag, setNumber, true);
                                    }
                                    else
                                    { 
                                        gearPart.WithoutConfigs(PreGenPartList[a], PreGenVariationList[b], PreGenVariationItemBList[b], _modTag, setNumber, true);
                                    }

                                    // Same append as the first loop, e.g. "Linen - BindingLinen_VE
                                    // - GripLinen_VE".
                                    GearPartsEnabled[GearPartsEnabled.Count - 1] = GearPartsEnabled[GearPartsEnabled.Count - 1].Insert(GearPartsEnabled[GearPartsEnabled.Count - 1].Length, $" - {PreGenVariationList[b]}{PreGenPartList[a]}{_modTag}");
                                }
                            }
                        }
                    }
                }

                // Logged once after every group has run; a disabled group contributes no lines,
                // and an empty list logs just the heading.
                Logger.LogInfo("Materials enabled:\n" + string.Join("\n", MaterialsEnabled));
                Logger.LogInfo("Gear parts enabled:\n" + string.Join("\n", GearPartsEnabled));

                // Detaches so any later raise of the event skips this method, which would
                // otherwise append to MaterialsEnabled and GearPartsEnabled again.
                PrefabManager.OnVanillaPrefabsAvailable -= Features;
            }
        }
    }
}
