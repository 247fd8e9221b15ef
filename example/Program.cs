// The start: does the host's part. It loads the plug-ins from the game folder given (default: the current
// folder, settings in its BepInEx/config), makes the game's prefabs available, raises Jotunn's event, places a
// wooden portal and prints what the game now holds.
using System;
using System.IO;
using System.Linq;
using BepInEx;
using BepInEx.Bootstrap;
using Jotunn.Managers;
using UnityEngine;

Paths.GameRootPath = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
Chainloader.Start(typeof(Jotunn.Main).Assembly, typeof(ValEx.Core).Assembly);

GameObject game = new GameObject("_GameMain");
game.AddComponent<ZNetScene>();
game.AddComponent<ObjectDB>();
PrefabManager.RaiseVanillaPrefabsAvailable();
GameObject portal = UnityEngine.Object.Instantiate(ZNetScene.instance.GetPrefab("portal_wood"));

Console.WriteLine($"modules: {ValEx.Core.ModuleCount}");
foreach (Recipe recipe in ObjectDB.instance.m_recipes)
{
    ItemDrop.ItemData.SharedData item = recipe.m_item.m_itemData.m_shared;
    Console.WriteLine($"item {recipe.m_item.gameObject.name} (base {item.m_name}): makes {recipe.m_amount} at {recipe.m_craftingStation?.gameObject.name} " +
        $"L{recipe.m_minStationLevel} from {Cost(recipe.m_resources)}; teleportable {item.m_teleportable}, value {item.m_value}");
}
foreach (GameObject table in ZNetScene.instance.m_prefabs.Where(p => p.GetComponent<PieceTable>() != null))
{
    foreach (GameObject prefab in table.GetComponent<PieceTable>().m_pieces)
    {
        Piece piece = prefab.GetComponent<Piece>();
        Console.WriteLine($"piece {prefab.name} (base {piece.m_name}) in {table.name} at {piece.m_craftingStation?.gameObject.name} for {Cost(piece.m_resources)}; " +
            $"icon {piece.m_icon?.name}, material {prefab.GetComponent<Renderer>()?.sharedMaterial?.name}");
    }
}
Console.WriteLine($"portal range: {portal.GetComponent<TeleportWorld>().m_activationRange}");

static string Cost(Piece.Requirement[] resources) => string.Join(", ", resources.Select(r =>
    $"{r.m_resItem.gameObject.name} x{r.m_amount}" + (r.m_amountPerLevel > 0 ? $" (+{r.m_amountPerLevel} a level)" : "")));
