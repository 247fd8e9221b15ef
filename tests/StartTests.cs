/*
 * Runs the built Example.dll as a separate dotnet process against a fresh temporary game folder,
 * as a user would, then checks what it printed and the settings file it wrote. Game owns the
 * folder, starts the process and edits the config. FirstStart is an xUnit class fixture, so every
 * FirstStartTests test shares one run's output and config. EditedSettingsTests build their own
 * Game and start it twice: the first start writes the config that Set then edits, and the second
 * start reads those edits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Each scenario runs the start on its own game folder, as a user would, and reads what it printed.
public class Game
{
    /// <summary>
    /// Created once per Game instance with the prefix "valex". None of the shown code deletes it.
    /// </summary>
    public string Folder { get; } = Directory.CreateTempSubdirectory("valex").FullName;
    /// <summary>
    /// Set and the settings test need the first start to have written this file.
    /// </summary>
    public string Config => Path.Combine(Folder, "BepInEx", "config", "TorraVex.ValEx.cfg");

    public string Start()
    {
        // Only stdout is redirected. Stderr is not captured in the returned text.
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        start.ArgumentList.Add(Folder);
        using Process process = Process.Start(start);
        // The output is read to the end before waiting, so the child cannot block on a full pipe
        // while the test waits for it to exit.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // A nonzero exit fails the test here instead of letting partial output reach the
        // assertions.
        Assert.Equal(0, process.ExitCode);
        return output;
    }

    // Sets key in section of the settings file, as a user edits it.
    public void Set(string section, string key, string value)
    {
        string text = File.ReadAllText(Config);
        // The section header must already exist. Otherwise start is -1 and Substring throws. The
        // search assumes "\n" line endings.
        int start = text.IndexOf($"[{section}]\n");
        // The section ends where the next "\n[" header begins. If there is none, IndexOf gives -1,
        // the "> 0" test fails, and the section runs to the end of the file.
        int end = text.IndexOf("\n[", start + 1) is int next && next > 0 ? next : text.Length;
        // The key is escaped because keys hold commas and spaces. With (?m), ^ and $ match each
        // line, so any old "key = …" line in this section alone is blanked.
        string part = Regex.Replace(text.Substring(start, end - start), $"(?m)^{Regex.Escape(key)} = .*$", "");
        // The new line is appended after the trimmed section. The rest of the file still starts
        // with "\n[", which leaves a blank line before the next header.
        File.WriteAllText(Config, text.Substring(0, start) + part.TrimEnd() + $"\n{key} = {value}\n" + text.Substring(end));
    }
}

public class FirstStart : Game
{
    public string Output { get; }
    /// <summary>
    /// xUnit builds this fixture once, so the program runs once for the whole test class.
    /// </summary>
    public FirstStart() => Output = Start();
}

public class FirstStartTests : IClassFixture<FirstStart>
{
    readonly FirstStart game;
    public FirstStartTests(FirstStart game) => this.game = game;

    /// <summary>
    /// Multiline lets ^ and $ anchor each printed line rather than the whole output.
    /// </summary>
    static int Count(string output, string pattern) => Regex.Matches(output, pattern, RegexOptions.Multiline).Count;

    [Fact]
    public void LoadsCoreBeforeModulesAndCountsEachModuleOnce()
    {
        // Expects four load lines, with Jotunn first and ValheimExpanded second.
        string[] loads = game.Output.Split('\n').Where(l => l.Contains("] Loading [")).ToArray();
        Assert.Equal(4, loads.Length);
        Assert.Contains("[Jotunn", loads[0]);
        Assert.Contains("[ValheimExpanded 0.5.3]", loads[1]);
        Assert.Contains("modules: 2", game.Output);
    }

    [Fact]
    public void WritesEverySettingWithItsDefault()
    {
        string config = File.ReadAllText(game.Config);
        // These are exact substrings, including "## Setting" lines and blank lines, so any change
        // in layout or spacing fails the test.
        Assert.Contains("[-1_Mechanics]\n\n## Setting\nTeleport Range of Wooden Portals, in meters = 5\n", config);
        Assert.Contains("## Setting\nGlass = true\n", config);
        Assert.Contains("[00_PreGen]\n\nEnable GearParts = true\n", config);
        Assert.Contains("[24_Linen]\n\nGenerate Part Set = true\n", config);
        Assert.Contains("[01_Wood.Nails]\n\nGenerate Configs = false\n\nGenerate Part = true\n", config);
    }

    [Fact]
    public void RegistersTheMaterialsWithTheirRecipes()
    {
        // 29 materials across these five base prefabs. Together with the 229 gear parts this gives
        // the 258 items used below.
        Assert.Equal(29, Count(game.Output, @"^item \w+ \(base (AncientSeed|Iron|SerpentScale|Coins|Flint)\)"));
        Assert.Contains("item Steel_VE (base Iron): makes 1 at forge L5 from Titanium_VE x1, IronScrap x2, Resin x2; teleportable True, value 0\n", game.Output);
        // Named before it is registered, the Fromyr essence still resolves.
        Assert.Contains("item EssenceFlamyr_VE (base AncientSeed): makes 1 at piece_artisanstation L1 from TrophyGoblinKing x5, EssenceFromyr_VE x5;", game.Output);
        Assert.DoesNotContain("[Warning:    Jotunn] Essence", game.Output);
    }

    [Fact]
    public void RegistersTheGlassBuildingSet()
    {
        // The icons and the material are read from the core's bundle well after the core's Awake has loaded it.
        Assert.Equal(37, Count(game.Output, @"^piece Glass_\w+ \(base \w+\) in _HammerPieceTable at piece_workbench for Glass_VE x1; icon icon_glass\w+, material Glass$"));
        Assert.Contains("piece Glass_Door (base wood_door) in _HammerPieceTable at piece_workbench for Glass_VE x1; icon icon_glassdoor, material Glass\n", game.Output);
    }

    [Fact]
    public void RegistersTheTinkerStationAndEveryGearPart()
    {
        Assert.Contains("piece piece_tinkerstation (base piece_workbench) in _HammerPieceTable at piece_workbench for Wood x10; icon icon_glassmaypole, material Wood\n", game.Output);
        Assert.Equal(229, Count(game.Output, @"^item \w+ \(base \w+\): makes \d+ at piece_tinkerstation L1 "));
        Assert.Contains("item NailsIron_VE (base BronzeNails): makes 10 at piece_tinkerstation L1 from Iron x1, Bronze x1; teleportable False, value 0\n", game.Output);
        Assert.Contains("item BindingLeather_VE (base BoneFragments): makes 1 at piece_tinkerstation L1 from LeatherScraps x3, Resin x2; teleportable True, value 0\n", game.Output);
    }

    [Fact]
    public void LogsWhatWasGenerated()
    {
        // The tabs must match exactly.
        Assert.Contains("Coins                     - CoinsBone_VE\tCoinsBronze_VE\t\tCoinsIron_VE,\n", game.Output);
        Assert.Contains("\nWood - NailsWood_VE - ScrewsWood_VE - SmallPlateWood_VE - PlateWood_VE - LargePlateWood_VE - ShortRodWood_VE - RodWood_VE - LongRodWood_VE - ShortBladeWood_VE - BladeWood_VE - LongBladeWood_VE\n", game.Output);
        Assert.Contains("\nLinen - BindingLinen_VE - GripLinen_VE - StrapLinen_VE - SquareLinen_VE\n", game.Output);
    }

    [Fact]
    public void SetsThePlacedPortalsRange()
    {
        // Both the portal-range line and the applied range are checked.
        Assert.Contains("Current Portal Range:  5\n", game.Output);
        Assert.Contains("portal range: 5\n", game.Output);
    }
}

public class EditedSettingsTests
{
    [Fact]
    public void ReadsEditedSettingsOnTheNextStart()
    {
        // A fresh Game keeps these edits out of the fixture's shared folder.
        Game game = new Game();
        game.Start();
        game.Set("-1_Mechanics", "Teleport Range of Wooden Portals, in meters", "12");
        game.Set("00_Materials", "Glass", "false");
        game.Set("Steel_VE", "Requirement 1 Amount", "3");
        game.Set("01_Wood", "Generate Part Set", "false");
        game.Set("10_Iron.Screws", "Generate Part", "false");
        game.Set("10_Iron.Nails", "Generate Configs", "true");
        // The default section has no Amount key, so Set appends one. The second start is expected
        // to make 7 nails.
        game.Set("10_Iron.Nails", "Amount", "7");
        string output = game.Start();

        Assert.Contains("portal range: 12\n", output);
        Assert.Contains("item Steel_VE (base Iron): makes 1 at forge L5 from Titanium_VE x3, IronScrap x2, Resin x2;", output);
        Assert.Contains("item NailsIron_VE (base BronzeNails): makes 7 at piece_tinkerstation L1 from Iron x1, Bronze x1;", output);
        // Glass drops its two items and the whole building set, and nothing else.
        Assert.DoesNotContain("Glass_VE (base", output);
        Assert.DoesNotContain("piece Glass_", output);
        Assert.Contains("piece piece_tinkerstation ", output);
        Assert.Contains("item CoinsSteel_VE ", output);
        // The Wood set and the Iron screws are dropped, the other parts stay.
        Assert.DoesNotContain("Wood_VE (base", output.Replace("FineWood_VE", "").Replace("CoreWood_VE", ""));
        Assert.DoesNotContain("item ScrewsIron_VE ", output);
        // 258 items minus 2 glass items, 11 Wood parts and 1 Iron screws leaves 244.
        Assert.Equal(258 - 2 - 11 - 1, output.Split('\n').Count(l => l.StartsWith("item ")));
        // With screws gone, Nails is followed directly by SmallPlate.
        Assert.Contains("\nIron - NailsIron_VE - SmallPlateIron_VE ", output);
    }

    [Fact]
    public void DropsTheTinkerStationAndEveryPartWithGearPartsOff()
    {
        Game game = new Game();
        game.Start();
        game.Set("00_PreGen", "Enable GearParts", "false");
        game.Set("00_Materials", "Coins", "false");
        string output = game.Start();

        Assert.DoesNotContain("piece_tinkerstation", output);
        // Only the 37 glass pieces remain.
        Assert.Equal(37, output.Split('\n').Count(l => l.StartsWith("piece ")));
        // Only materials remain: 29 minus 9 coin items gives 20.
        Assert.Equal(29 - 9, output.Split('\n').Count(l => l.StartsWith("item ")));
        Assert.DoesNotContain("item Coins", output);
    }
}
