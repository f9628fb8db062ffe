/*
 * Loads the ExtendedDaytime plug-in and steps a new EnvMan once with a zero day step. Any change
 * to the smooth day fraction therefore comes from the plug-in. The tests check that change inside
 * and outside its midday window and change DayFactor by rewriting the config file and reloading
 * it.
 */
using System.IO;
using BepInEx;
using UnityEngine;
using Xunit;

public class ExtendedDaytimeTests
{
    private const string Guid = "soldelor_ExtendedDaytime";

    private static float Tick(float fraction)
    {
        var envMan = new GameObject("_GameMain").AddComponent<EnvMan>();
        // With the EnvMan's own step at 0, any move of the fraction during FixedUpdate is the
        // plug-in's.
        envMan.m_dayStep = 0f;
        envMan.m_smoothDayFraction = fraction;
        envMan.FixedUpdate();
        return envMan.m_smoothDayFraction;
    }

    private static void SetDayFactor(string value)
    {
        var plugin = TestGame.Plugin(Guid);
        // Only the exact line "DayFactor = <current value>" is replaced, so the current value must
        // be what the file holds. Reload then applies the new value.
        File.WriteAllText(plugin.Config.ConfigFilePath, File.ReadAllText(plugin.Config.ConfigFilePath).Replace($"DayFactor = {ExtendedDaytime.ExtendedDaytime.dayFactor.Value}", "DayFactor = " + value));
        plugin.Config.Reload();
    }

    [Fact]
    public void Midday_slows_by_the_configured_day_factor()
    {
        TestGame.Load("ExtendedDaytime");
        Assert.Contains("[General]", File.ReadAllText(Path.Combine(Paths.ConfigPath, Guid + ".cfg")));
        Assert.Contains("DayFactor = 2", File.ReadAllText(Path.Combine(Paths.ConfigPath, Guid + ".cfg")));
        // With the default factor of 2, 0.6 goes back to 0.599. With 11 it goes back to 0.59, and
        // with 1 it is 0.599 again.
        Assert.Equal(0.599f, Tick(0.6f), 5);

        SetDayFactor("11");
        Assert.Equal(0.59f, Tick(0.6f), 5);
        SetDayFactor("1");
        Assert.Equal(0.599f, Tick(0.6f), 5);
        // The default factor is restored, so tests that load the plug-in later start from 2.
        SetDayFactor("2");
    }

    [Fact]
    public void Window_takes_both_ends_and_leaves_the_rest_of_the_day_alone()
    {
        TestGame.Load("ExtendedDaytime");
        // Both ends, 0.45 and 0.75, are inside the window. Just outside them, 0.4499 and 0.7501
        // come back unchanged.
        Assert.Equal(0.4490001f, Tick(0.4500001f), 5);
        Assert.Equal(0.749f, Tick(0.75f), 5);
        Assert.Equal(0.4499f, Tick(0.4499f), 5);
        Assert.Equal(0.7501f, Tick(0.7501f), 5);

        var envMan = new GameObject("_GameMain").AddComponent<EnvMan>();
        envMan.m_smoothDayFraction = 0.2f;
        envMan.FixedUpdate();
        // At 0.2, outside the window, the fraction moves by exactly the EnvMan's own m_dayStep.
        Assert.Equal(0.2f + envMan.m_dayStep, envMan.m_smoothDayFraction, 6);
    }
}
