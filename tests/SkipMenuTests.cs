using System.IO;
using System.Linq;
using Xunit;

public class SkipMenuTests
{
    private readonly string game = Directory.CreateTempSubdirectory("skipmenu-").FullName;

    public SkipMenuTests()
    {
        Write("characters_local/Bob.fch", "Bob");
        Write("characters_local/Ann.fch", "Ann");
        Write("characters_local/Broken.fch", "");
        Write("worlds_local/Alpha.fwl", "34\nAlpha\nseed");
        Write("worlds_local/Beta.fwl", "34\nBeta\nseed");
        Write("worlds_local/Old.fwl", "33\nOld\nseed");
        Write("worlds_local/Garbled.fwl", "not a world");
    }

    private void Write(string file, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(game, file)));
        File.WriteAllText(Path.Combine(game, file), text);
    }

    private string Config => File.ReadAllText(Path.Combine(game, "BepInEx/config/sellano.SkipMenu.cfg"));

    private string Run(params string[] args) => TestGame.RunHost(game, new[] { "003_SkipMenu" }.Concat(args));

    [Fact]
    public void Settings_come_from_the_file_and_the_command_line_without_being_saved()
    {
        Write("BepInEx/config/sellano.SkipMenu.cfg", "[General]\nStartCharacter = Ann\nStartWorld = Alpha\n");
        string output = Run("-char", "Bob", "-strict", "-world", "Beta", "-defaults", "false", "-pass");
        Assert.Contains("Loaded character Bob", output);
        Assert.Contains("Loaded world Beta", output);
        Assert.Contains("Read -strict from command line: True", output);
        Assert.Contains("Read -defaults from command line: False", output);
        Assert.DoesNotContain("-pass from command line", output);
        Assert.Contains("StartCharacter = Ann", Config);
        Assert.Contains("StartWorld = Alpha", Config);
        Assert.Contains("StrictMode = false", Config);

        // A server gets the default port, and a server means no world is loaded.
        output = Run("-character", "Bob", "-server", "example.org", "-password", "pw");
        Assert.Contains("join of example.org:2456 queued", output);
        Assert.DoesNotContain("Loaded world", output);
        Assert.Contains("StartServer = \n", Config.Replace("\r", ""));
    }

    [Fact]
    public void Quick_start_loads_the_character_and_world_and_enters_the_game()
    {
        string output = Run("-char", "Bob", "-world", "Alpha");
        int start = output.IndexOf("menu started");
        Assert.True(output.IndexOf("loading the main scene") > start);
        Assert.DoesNotContain("character list built", output.Substring(start, output.IndexOf("--- main scene") - start));
        Assert.Contains("profile=Bob\nworld=Alpha", File.ReadAllText(Path.Combine(game, "playerprefs.txt")).Replace("\r", ""));

        // With defaults: the last used character, then the first found world.
        File.WriteAllText(Path.Combine(game, "playerprefs.txt"), "profile=Bob\n");
        output = Run("-defaults", "-world", "Missing");
        Assert.Contains("Loaded character Bob", output);
        Assert.Contains("ZNet: hosting world Alpha", output);
        Assert.Contains("loading the main scene", output);
    }

    [Fact]
    public void Server_join_skips_character_selection_and_enters_the_password()
    {
        string output = Run("-char", "Bob", "-server", "example.org:2457", "-pass", "secret", "--server-needs-password");
        Assert.DoesNotContain("character selection shown\n--- main", output);
        Assert.Contains("joining server example.org:2457", output);
        Assert.Contains("password needed: True", output);
        Assert.Contains("ZNet: password sent (6 characters)", output);
        Assert.Contains("Unpatching all SkipMenu patches", output);

        output = Run("-char", "Bob", "-server", "example.org:2457", "-pass", "secret");
        Assert.DoesNotContain("password sent", output);
        output = Run("-char", "Bob", "-server", "example.org:2457", "-pass", "secret", "-strict", "--server-needs-password");
        Assert.Contains("password sent", output);
        Assert.DoesNotContain("Unpatching", output);
    }

    [Fact]
    public void Failed_loads_fall_back_to_the_menus_or_quit_in_strict_mode()
    {
        string output = Run("-char", "Broken", "-world", "Alpha");
        Assert.Contains("character selection shown\n--- the menu waits", output.Replace("\r", ""));
        foreach (var world in new[] { "Missing", "Old", "Garbled" })
            Assert.Contains("start-game panel (world selection) shown\n--- the menu waits", Run("-char", "Bob", "-world", world).Replace("\r", ""));

        output = Run("-char", "Bob", "-world", "Old", "-strict");
        Assert.Contains("Application: quitting", output);
        Assert.DoesNotContain("loading the main scene", output);
        Assert.Contains("Application: quitting", Run("-char", "Broken", "-world", "Alpha", "-strict"));
    }

    [Fact]
    public void Strict_mode_disables_the_back_buttons()
    {
        string output = Run("-strict", "--back");
        Assert.DoesNotContain("back from character selection", output);
        Assert.DoesNotContain("NDA accepted", output);
        Assert.DoesNotContain("back from the credits", output);
        Assert.Contains("back from world selection", output);

        output = Run("-strict", "-char", "Bob", "--back");
        Assert.Contains("start-game panel (world selection) shown", output);
        Assert.DoesNotContain("back from world selection", output);
        Assert.Contains("back from the credits", Run("-char", "Bob", "--back"));
    }

    [Fact]
    public void After_the_first_load_the_next_menu_start_goes_straight_to_start_game()
    {
        string output = Run("-char", "Bob", "-world", "Alpha");
        string next = output.Substring(output.IndexOf("--- back at the main menu"));
        Assert.Contains("start game pressed", next);
        Assert.DoesNotContain("Loaded character", next);

        output = Run("-char", "Bob", "-world", "Alpha", "-strict");
        Assert.Contains("Loaded character", output.Substring(output.IndexOf("--- back at the main menu")));
    }
}
