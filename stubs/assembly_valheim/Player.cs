// Stand-in for the game's characters and their skills (Character, Humanoid, Player, Skills,
// MessageHud in assembly_valheim): plain bodies for the members the parts use.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Character : MonoBehaviour
{
}

public class Humanoid : Character
{
}

public class Player : Humanoid
{
    public static Player m_localPlayer;

    public float m_maxCarryWeight = 300f;
    private Skills m_skills = new Skills();

    public Skills GetSkills() => m_skills;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetMaxCarryWeight() => m_maxCarryWeight;

    /// <summary>Shows a message on the HUD; here it is printed as the HUD would show it.</summary>
    public void Message(MessageHud.MessageType type, string msg) => Console.WriteLine($"HUD {type}: {msg}");
}

public class Skills
{
    public enum SkillType { None, Jump, Sneak, Run, Swim }

    private readonly Dictionary<SkillType, float> levels = new Dictionary<SkillType, float>();

    public void SetLevel(SkillType skill, float level) => levels[skill] = level;

    /// <summary>The skill's level as a factor from 0 to 1.</summary>
    public float GetSkillFactor(SkillType skill) => levels.TryGetValue(skill, out var level) ? level / 100f : 0f;
}

public class MessageHud : MonoBehaviour
{
    public enum MessageType { TopLeft = 1, Center = 2 }
}
