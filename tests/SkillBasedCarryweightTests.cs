using UnityEngine;
using Xunit;

public class SkillBasedCarryweightTests
{
    private static Player PlayerWith(float jump, float sneak, float run, float swim)
    {
        var player = new GameObject("Player").AddComponent<Player>();
        player.GetSkills().SetLevel(Skills.SkillType.Jump, jump);
        player.GetSkills().SetLevel(Skills.SkillType.Sneak, sneak);
        player.GetSkills().SetLevel(Skills.SkillType.Run, run);
        player.GetSkills().SetLevel(Skills.SkillType.Swim, swim);
        return player;
    }

    [Fact]
    public void Carry_weight_grows_with_weighted_skills_once_the_plugin_has_started()
    {
        TestGame.Load("SkillBasedCarryweight", frame: false);
        var player = PlayerWith(50, 50, 50, 50);
        Assert.Equal(300f, player.GetMaxCarryWeight());

        EngineLoop.Frame();
        Assert.Equal(400f, player.GetMaxCarryWeight());
        Assert.Equal(300f, PlayerWith(0, 0, 0, 0).GetMaxCarryWeight());
        Assert.Equal(500f, PlayerWith(100, 100, 100, 100).GetMaxCarryWeight());
        // Each skill has its own weight, and the bonus is floored: 200 × (0.3 × 0.33) = 19.8.
        Assert.Equal(319f, PlayerWith(33, 0, 0, 0).GetMaxCarryWeight());
        Assert.Equal(300f + 200 * 0.2f * 0.5f + 200 * 0.4f * 0.25f + 200 * 0.1f, PlayerWith(0, 50, 25, 100).GetMaxCarryWeight());
    }
}
