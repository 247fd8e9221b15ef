// Stand-in for Jotunn, the modding library, which is not served: its plug-in, logger, network attribute,
// configs, custom entities and the prefab, item and piece managers that the plug-ins use. A custom item or piece
// is a clone of the named vanilla prefab. Once the handlers of OnVanillaPrefabsAvailable have run, the managers
// put the custom prefabs into the game and resolve recipe and piece station and requirement names against the
// game's and the custom prefabs; a name that matches none is dropped with a warning.
using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using Jotunn.Configs;
using Jotunn.Entities;
using UnityEngine;

namespace Jotunn
{
    [BepInPlugin(ModGuid, "Jotunn", "stand-in")]
    public class Main : BaseUnityPlugin
    {
        public const string ModGuid = "com.jotunn.jotunn";
    }

    public static class Logger
    {
        public static void LogInfo(object data) => Log("Info", data);
        public static void LogWarning(object data) => Log("Warning", data);
        public static void LogError(object data) => Log("Error", data);

        static void Log(string level, object data) => Console.WriteLine($"[{level,-7}:    Jotunn] {data}");
    }
}

namespace Jotunn.Utils
{
    public enum CompatibilityLevel { EveryoneMustHaveMod }

    public enum VersionStrictness { Minor }

    // There is no network in the stand-in: the attribute only marks the plug-in.
    [AttributeUsage(AttributeTargets.Class)]
    public class NetworkCompatibilityAttribute : Attribute
    {
        public NetworkCompatibilityAttribute(CompatibilityLevel enforceModOnClients, VersionStrictness enforceVersionOnClients) { }
    }
}

namespace Jotunn.Configs
{
    public class ConfigurationManagerAttributes
    {
        public bool IsAdminOnly;
        public string Category;
    }

    public class RequirementConfig
    {
        public string Item { get; set; }
        public int Amount { get; set; } = 1;
        public int AmountPerLevel { get; set; }
    }

    public class ItemConfig
    {
        public int Amount { get; set; } = 1;
        public string CraftingStation { get; set; }
        public int MinStationLevel { get; set; } = 1;
        public RequirementConfig[] Requirements { get; set; } = new RequirementConfig[0];
    }

    public class PieceConfig
    {
        public string Description { get; set; }
        public string PieceTable { get; set; }
        public string CraftingStation { get; set; }
        public Sprite Icon { get; set; }
        public RequirementConfig[] Requirements { get; set; } = new RequirementConfig[0];
    }
}

namespace Jotunn.Entities
{
    public class CustomItem
    {
        public CustomItem(string name, string basePrefabName, ItemConfig itemConfig)
        {
            ItemPrefab = Managers.PrefabManager.Instance.CreateClonedPrefab(name, basePrefabName);
            ItemDrop = ItemPrefab?.GetComponent<ItemDrop>();
            Config = itemConfig;
        }

        public GameObject ItemPrefab { get; }
        public ItemDrop ItemDrop { get; }
        internal ItemConfig Config { get; }
    }

    public class CustomPiece
    {
        public CustomPiece(string name, string baseName, PieceConfig pieceConfig)
        {
            PiecePrefab = Managers.PrefabManager.Instance.CreateClonedPrefab(name, baseName);
            Piece = PiecePrefab?.GetComponent<Piece>();
            Config = pieceConfig;
            if (Piece == null) return;
            if (pieceConfig.Description != null) Piece.m_description = pieceConfig.Description;
            if (pieceConfig.Icon != null) Piece.m_icon = pieceConfig.Icon;
        }

        public GameObject PiecePrefab { get; }
        public Piece Piece { get; }
        internal PieceConfig Config { get; }
    }
}

namespace Jotunn.Managers
{
    public class PrefabManager
    {
        public static PrefabManager Instance { get; } = new PrefabManager();

        public static event Action OnVanillaPrefabsAvailable;

        // Stands in for the library's hook on the game: the host calls it once the game's prefabs exist.
        public static void RaiseVanillaPrefabsAvailable()
        {
            OnVanillaPrefabsAvailable?.Invoke();
            ZNetScene.instance.m_prefabs.AddRange(ItemManager.Instance.Items.Select(i => i.ItemPrefab));
            ZNetScene.instance.m_prefabs.AddRange(PieceManager.Instance.Pieces.Select(p => p.PiecePrefab));
            ItemManager.Instance.Register();
            PieceManager.Instance.Register();
        }

        // The clone is kept as a prefab: its components do not awake.
        public GameObject CreateClonedPrefab(string name, string baseName)
        {
            GameObject source = ZNetScene.instance.GetPrefab(baseName);
            if (source == null)
            {
                Logger.LogError($"Could not clone {name}: no prefab named {baseName}");
                return null;
            }
            source.SetActive(false);
            GameObject clone = UnityEngine.Object.Instantiate(source);
            source.SetActive(true);
            clone.SetActive(true);
            clone.name = name;
            return clone;
        }

        internal static CraftingStation Station(string name, string user)
        {
            if (string.IsNullOrEmpty(name)) return null;
            CraftingStation station = ZNetScene.instance.GetPrefab(name)?.GetComponent<CraftingStation>();
            if (station == null) Logger.LogWarning($"{user}: no crafting station named {name}");
            return station;
        }

        internal static Piece.Requirement[] Requirements(RequirementConfig[] requirements, string user)
        {
            List<Piece.Requirement> resolved = new List<Piece.Requirement>();
            foreach (RequirementConfig requirement in requirements)
            {
                ItemDrop item = ZNetScene.instance.GetPrefab(requirement.Item)?.GetComponent<ItemDrop>();
                if (item == null) Logger.LogWarning($"{user}: no item named {requirement.Item}, requirement dropped");
                else resolved.Add(new Piece.Requirement { m_resItem = item, m_amount = requirement.Amount, m_amountPerLevel = requirement.AmountPerLevel });
            }
            return resolved.ToArray();
        }
    }

    public class ItemManager
    {
        public static ItemManager Instance { get; } = new ItemManager();

        internal List<CustomItem> Items { get; } = new List<CustomItem>();

        /// <summary>
        /// This stub always accepts the item and returns true, even with a null prefab or a
        /// repeated name. Jotunn's AddItem refuses such items with a warning and returns false.
        /// </summary>
        public bool AddItem(CustomItem customItem)
        {
            Items.Add(customItem);
            return true;
        }

        internal void Register()
        {
            foreach (CustomItem item in Items)
            {
                string name = item.ItemPrefab.name;
                ObjectDB.instance.m_recipes.Add(new Recipe
                {
                    m_item = item.ItemDrop,
                    m_amount = item.Config.Amount,
                    m_craftingStation = PrefabManager.Station(item.Config.CraftingStation, name),
                    m_minStationLevel = item.Config.MinStationLevel,
                    m_resources = PrefabManager.Requirements(item.Config.Requirements, name)
                });
            }
        }
    }

    public class PieceManager
    {
        public static PieceManager Instance { get; } = new PieceManager();

        internal List<CustomPiece> Pieces { get; } = new List<CustomPiece>();

        /// <summary>
        /// Like AddItem here, this always returns true and keeps duplicates. Jotunn's AddPiece
        /// refuses an invalid or already added piece and returns false.
        /// </summary>
        public bool AddPiece(CustomPiece customPiece)
        {
            Pieces.Add(customPiece);
            return true;
        }

        internal void Register()
        {
            foreach (CustomPiece piece in Pieces)
            {
                string name = piece.PiecePrefab.name, tableName = piece.Config.PieceTable;
                piece.Piece.m_craftingStation = PrefabManager.Station(piece.Config.CraftingStation, name);
                piece.Piece.m_resources = PrefabManager.Requirements(piece.Config.Requirements, name);
                // A table is named as in the game (_HammerPieceTable) or by its tool (Hammer).
                PieceTable table = (ZNetScene.instance.GetPrefab($"_{tableName}PieceTable") ?? ZNetScene.instance.GetPrefab(tableName))?.GetComponent<PieceTable>();
                if (table == null) Logger.LogWarning($"{name}: no piece table named {tableName}");
                else table.m_pieces.Add(piece.PiecePrefab);
            }
        }
    }
}
