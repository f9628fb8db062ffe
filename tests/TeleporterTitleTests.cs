using UnityEngine;
using Xunit;

public class TeleporterTitleTests
{
    [Fact]
    public void Hovering_a_teleporter_shows_its_tag_in_the_centre()
    {
        TestGame.Load("TeleporterTitle");
        Player.m_localPlayer = new GameObject("Player").AddComponent<Player>();
        var portal = new GameObject("portal_wood").AddComponent<TeleportWorld>();
        portal.SetText("Home base");

        string shown = TestGame.Output(() => { portal.GetHoverText(); portal.GetHoverText(); });

        Assert.Equal("HUD Center: Home base\nHUD Center: Home base\n", shown.Replace("\r", ""));
    }
}
