// Stand-in for the game's portal (TeleportWorld in assembly_valheim): its tag and hover text.
using System.Runtime.CompilerServices;
using UnityEngine;

public class TeleportWorld : MonoBehaviour
{
    private string m_tag = "";

    public void SetText(string text) => m_tag = text;

    public string GetText() => m_tag;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetHoverText() => $"Portal \"{m_tag}\"\n[E] Set tag";
}
