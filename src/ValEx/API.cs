/*
 * Registers the mod's custom items and building pieces with Jotunn, each with its values bound as
 * settings in the core's config file. Each builder's WithConfigs binds one config section per item
 * or piece and passes the bound values on, and every item, from BasicItem or GearPart, reaches the
 * game through AddItem. Registry.ConfigFile and Registry.Assets must be set, as Core.Awake does,
 * before any method here runs, because every bind and asset load goes through them. The recall
 * flag decides whether the config file or the code's default wins when the two differ.
 */
using System.Linq;
using BepInEx.Configuration;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using UnityEngine;

namespace ValEx
{
    public static class API
    {
        public static class New
        {
            /// <summary>
            /// Binds key in section of the core's config file. With recall the value saved in the file is kept;
            /// without it the entry starts at its default.
            /// </summary>
            public static ConfigEntry<T> ConfigBind<T>(string section, string key, T value, string description, bool recall = false, bool synced = false, string category = "")
            {
                // Bind gives the value saved in the file when there is one, else the default;
                // synced marks the entry admin-only and category groups it.
                ConfigEntry<T> entry = Registry.ConfigFile.Bind(section, key, value,
                    new ConfigDescription(description, null, new ConfigurationManagerAttributes { IsAdminOnly = synced, Category = category }));
                // Without recall the default is written back over what Bind read, so edits in the
                // file do not last: a saved Amount of 5 with a code default of 2 comes back as 2
                // on the next load.
                if (!recall) entry.Value = value;
                return entry;
            }

            /// <summary>
            /// Shorthand for the builders below: no description, never synced, and only the value
            /// is kept, not the entry.
            /// </summary>
            static T Bind<T>(string section, string key, T value, bool recall, string category = "") =>
                ConfigBind(section, key, value, "", recall, false, category).Value;

            // The one way into the game for BasicItem and GearPart: a clone of basePrefab with its recipe and data.
            static void AddItem(string name, string basePrefab, int amount, string station, int minStationLevel, bool teleportable, int value, RequirementConfig[] requirements)
            {
                // Recipe data goes into the ItemConfig, which Jotunn resolves by name later, so
                // station and requirement names need not exist yet.
                CustomItem item = new CustomItem(name, basePrefab, new ItemConfig { Amount = amount, CraftingStation = station, MinStationLevel = minStationLevel, Requirements = requirements });
                // Teleportable and value are not recipe data, so they are written straight onto
                // the clone's shared item data.
                item.ItemDrop.m_itemData.m_shared.m_teleportable = teleportable;
                item.ItemDrop.m_itemData.m_shared.m_value = value;
                ItemManager.Instance.AddItem(item);
            }

            public class BasicItem
            {
                /// <summary>
                /// Registers prefix + name + modTag, its values bound in a section of that name.
                /// </summary>
                public void WithConfigs(string prefix, string name, string basePrefab, int amount, string station, int minStationLevel, string modTag, bool teleportable, int value, bool recall, params RequirementConfig[] requirements)
                {
                    // This name is both the registered item name and its config section: prefix
                    // "A", name "Blade" and modTag "X" give "ABladeX".
                    string item = prefix + name + modTag;
                    // The caller's requirement objects are changed in place: each Item and Amount
                    // is replaced by its bound value, under keys numbered from 1. AmountPerLevel
                    // is not bound and stays as given.
                    for (int i = 0; i < requirements.Length; i++)
                    {
                        requirements[i].Item = Bind(item, $"Requirement {i + 1}", requirements[i].Item, recall);
                        requirements[i].Amount = Bind(item, $"Requirement {i + 1} Amount", requirements[i].Amount, recall);
                    }
                    // Each argument is first bound under its own key, so AddItem gets the config
                    // values, not the defaults passed in.
                    AddItem(item, basePrefab, Bind(item, "Amount", amount, recall), Bind(item, "Crafting Station", station, recall),
                        Bind(item, "Minimum Station Level", minStationLevel, recall), Bind(item, "Teleportable", teleportable, recall),
                        Bind(item, "Value", value, recall), requirements);
                }
            }

            public class BuildPiece
            {
                /// <summary>
                /// Registers the piece name, a clone of basePrefab wearing the bundle's material and icon, its
                /// table, station and cost bound in a section of that name.
                /// </summary>
                public void WithConfigs(string name, string basePrefab, string material, string pieceTable, string description, string icon, string station, string item, int amount = 1)
                {
                    // Every setting of a piece is bound with recall on, so values edited in the
                    // file always win here, unlike the items, where the caller chooses.
                    // Description, icon and material come from the arguments only, and there is a
                    // single requirement.
                    CustomPiece piece = new CustomPiece(name, basePrefab, new PieceConfig
                    {
                        Description = description,
                        PieceTable = Bind(name, "Piece Table", pieceTable, true),
                        CraftingStation = Bind(name, "Crafting Station", station, true),
                        Icon = Registry.Assets.LoadAsset<Sprite>(icon),
                        Requirements = new[] { new RequirementConfig { Item = Bind(name, "Requirement", item, true), Amount = Bind(name, "Requirement Amount", amount, true) } }
                    });
                    // Every renderer on the clone gets the bundle's material, loaded afresh for
                    // each renderer.
                    foreach (Renderer renderer in piece.PiecePrefab.GetComponentsInChildren<Renderer>())
                    {
                        renderer.sharedMaterial = Registry.Assets.LoadAsset<Material>(material);
                    }
                    PieceManager.Instance.AddPiece(piece);
                }
            }

            /// <summary>
            /// The properties start as the caller's defaults. WithConfigs overwrites each of them
            /// with its bound value, while WithoutConfigs registers them as they stand. Up to four
            /// requirement slots are held.
            /// </summary>
            public class GearPart
            {
                public string Station { get; set; }
                public int MinStationLevel { get; set; }
                public int Value { get; set; }
                public bool Teleportable { get; set; }
                public int Amount { get; set; }
                public string Slot1Item { get; set; }
                public int Slot1Amount { get; set; }
                public int Slot1AmountPerLevel { get; set; }
                public string Slot2Item { get; set; }
                public int Slot2Amount { get; set; }
                public int Slot2AmountPerLevel { get; set; }
                public string Slot3Item { get; set; }
                public int Slot3Amount { get; set; }
                public int Slot3AmountPerLevel { get; set; }
                public string Slot4Item { get; set; }
                public int Slot4Amount { get; set; }
                public int Slot4AmountPerLevel { get; set; }

                /// <summary>
                /// Binds the values set in the part's section "{setNumber}_{part}.{variation}" and registers the part
                /// from the entries.
                /// </summary>
                public void WithConfigs(string part, string variation, string basePrefab, string modTag, string setNumber, bool recall)
                {
                    // Section name example: setNumber "2", part "Helm" and variation "B" give
                    // "2_Helm.B", while the registered item is "BHelm" plus modTag, so the section
                    // and the item name differ.
                    string section = $"{setNumber}_{part}.{variation}";
                    // After these binds the object holds the config values, which WithoutConfigs
                    // then reads.
                    Station = Bind(section, "Crafting Station", Station, recall, "Parts");
                    MinStationLevel = Bind(section, "Minimum Station Level", MinStationLevel, recall, "Parts");
                    Value = Bind(section, "Value", Value, recall, "Parts");
                    Teleportable = Bind(section, "Teleportable", Teleportable, recall, "Parts");
                    Amount = Bind(section, "Amount", Amount, recall, "Parts");
                    Slot1Item = Bind(section, "Slot 1 Item", Slot1Item, recall, "Parts");
                    Slot1Amount = Bind(section, "Slot 1 Amount", Slot1Amount, recall, "Parts");
                    Slot1AmountPerLevel = Bind(section, "Slot 1 Amount Per Level", Slot1AmountPerLevel, recall, "Parts");
                    Slot2Item = Bind(section, "Slot 2 Item", Slot2Item, recall, "Parts");
                    Slot2Amount = Bind(section, "Slot 2 Amount", Slot2Amount, recall, "Parts");
                    Slot2AmountPerLevel = Bind(section, "Slot 2 Amount Per Level", Slot2AmountPerLevel, recall, "Parts");
                    Slot3Item = Bind(section, "Slot 3 Item", Slot3Item, recall, "Parts");
                    Slot3Amount = Bind(section, "Slot 3 Amount", Slot3Amount, recall, "Parts");
                    Slot3AmountPerLevel = Bind(section, "Slot 3 Amount Per Level", Slot3AmountPerLevel, recall, "Parts");
                    Slot4Item = Bind(section, "Slot 4 Item", Slot4Item, recall, "Parts");
                    Slot4Amount = Bind(section, "Slot 4 Amount", Slot4Amount, recall, "Parts");
                    Slot4AmountPerLevel = Bind(section, "Slot 4 Amount Per Level", Slot4AmountPerLevel, recall, "Parts");
                    WithoutConfigs(part, variation, basePrefab, modTag, setNumber, recall);
                }

                /// <summary>
                /// Registers variation + part + modTag from the values set, from the slots whose amount is above 0.
                /// </summary>
                public void WithoutConfigs(string part, string variation, string basePrefab, string modTag, string setNumber, bool recall)
                {
                    // Putting the four slots in one array lets them be filtered alike.
                    var slots = new[]
                    {
                        (Item: Slot1Item, Amount: Slot1Amount, PerLevel: Slot1AmountPerLevel),
                        (Item: Slot2Item, Amount: Slot2Amount, PerLevel: Slot2AmountPerLevel),
                        (Item: Slot3Item, Amount: Slot3Amount, PerLevel: Slot3AmountPerLevel),
                        (Item: Slot4Item, Amount: Slot4Amount, PerLevel: Slot4AmountPerLevel),
                    };
                    // Only slots with an amount above 0 become requirements, so setting a slot's
                    // amount to 0 removes it. Amounts 3, 0, 1, 0 give two requirements, from slots
                    // 1 and 3, each with its own item and per-level amount.
                    AddItem(variation + part + modTag, basePrefab, Amount, Station, MinStationLevel, Teleportable, Value,
                        slots.Where(s => s.Amount > 0).Select(s => new RequirementConfig { Item = s.Item, Amount = s.Amount, AmountPerLevel = s.PerLevel }).ToArray());
                }
            }
        }
    }
}
