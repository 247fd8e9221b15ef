// Stand-in for the game's own assembly (assembly_valheim), a host that is not rebuilt: the item, piece, crafting
// station, recipe and portal parts that the plug-ins and the stand-ins use, and, in ZNetScene, the vanilla
// prefabs that the plug-ins clone or name, without the game's real data (vanilla pieces have no recipe here).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new ItemData();

    [Serializable]
    public class ItemData
    {
        public SharedData m_shared = new SharedData();

        [Serializable]
        public class SharedData
        {
            public string m_name;
            public bool m_teleportable = true;
            public int m_value;
        }
    }
}

public class Piece : MonoBehaviour
{
    public string m_name;
    public string m_description = "";
    public Sprite m_icon;
    public CraftingStation m_craftingStation;
    public Requirement[] m_resources = new Requirement[0];

    [Serializable]
    public class Requirement
    {
        public ItemDrop m_resItem;
        public int m_amount = 1;
        public int m_amountPerLevel;
    }
}

public class PieceTable : MonoBehaviour
{
    public List<GameObject> m_pieces = new List<GameObject>();
}

public class CraftingStation : MonoBehaviour { }

public class Recipe : UnityEngine.Object
{
    public ItemDrop m_item;
    public int m_amount = 1;
    public CraftingStation m_craftingStation;
    public int m_minStationLevel = 1;
    public Piece.Requirement[] m_resources = new Piece.Requirement[0];
}

public class TeleportWorld : MonoBehaviour
{
    public float m_activationRange;

    /// <summary>
    /// This stub's Awake does nothing, unlike the game's portal, which sets itself up in Awake.
    /// </summary>
    private void Awake() { }
}

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance;
    public List<Recipe> m_recipes = new List<Recipe>();

    private void Awake() => instance = this;
}

public class ZNetScene : MonoBehaviour
{
    const string Items = "AncientSeed Iron SerpentScale Coins Flint BronzeNails DeerHide WolfPelt TrollHide Wood FineWood RoundLog Needle " +
        "BoneFragments LinenThread TrophyGoblinKing YagluthDrop Coal IronScrap Resin Silver FreezeGland Bronze Chitin ElderBark BlackMetal " +
        "Stone LeatherScraps WolfFang";
    const string Pieces = "wood_door wood_wall_half woodwall wood_roof_45 wood_roof wood_wall_roof_45 wood_wall_roof wood_floor wood_floor_1x1 " +
        "wood_gate wood_stair wood_stepladder wood_roof_top_45 wood_roof_ocorner_45 wood_roof_icorner_45 wood_roof_top wood_roof_ocorner " +
        "wood_roof_icorner wood_pole wood_pole2 wood_beam_1 wood_beam wood_beam_26 wood_beam_45 woodiron_pole woodiron_beam wood_dragon1 " +
        "stake_wall piece_sharpstakes stone_pillar stone_arch iron_grate stone_stair bed guard_stone piece_maypole";
    const string Stations = "piece_workbench forge piece_artisanstation piece_stonecutter";

    public static ZNetScene instance;
    public List<GameObject> m_prefabs = new List<GameObject>();

    public GameObject GetPrefab(string name) => m_prefabs.FirstOrDefault(p => p.name == name);

    /// <summary>
    /// This stub makes its vanilla prefabs itself, each carrying only a name and bare components
    /// with none of the game's data. The game's ZNetScene is given its prefabs already built.
    /// </summary>
    private void Awake()
    {
        instance = this;
        foreach (string item in Items.Split(' ')) AddPrefab(item, p => p.AddComponent<ItemDrop>().m_itemData.m_shared.m_name = item);
        foreach (string piece in Pieces.Split(' ')) AddPiece(piece);
        foreach (string station in Stations.Split(' ')) AddPiece(station, typeof(CraftingStation));
        AddPiece("portal_wood", typeof(TeleportWorld));
        AddPrefab("_HammerPieceTable", p => p.AddComponent<PieceTable>());
    }

    void AddPiece(string name, params Type[] parts) => AddPrefab(name, prefab =>
    {
        prefab.AddComponent<Piece>().m_name = name;
        prefab.AddComponent<Renderer>().sharedMaterial = new Material { name = name.StartsWith("stone") ? "stone" : "wood" };
        foreach (Type part in parts) prefab.AddComponent(part);
    });

    // A prefab is built inactive, so that its components do not awake.
    void AddPrefab(string name, Action<GameObject> build)
    {
        GameObject prefab = new GameObject(name);
        prefab.SetActive(false);
        build(prefab);
        prefab.SetActive(true);
        m_prefabs.Add(prefab);
    }
}
