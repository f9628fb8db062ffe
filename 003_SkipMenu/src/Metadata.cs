/*
 * Holds the name, id and version that the BepInPlugin attribute on SkipMenuPlugin registers.
 */
using System;

namespace SkipMenu;

public static class Metadata
{
    public const string Name = "Skip Menu";
    /// <summary>
    /// Also serves as the Harmony id, so UnpatchSelf in Unpatch removes the patches applied under
    /// it.
    /// </summary>
    public const string Guid = "sellano.SkipMenu";
    public const string Version = "3.0.0";
}
