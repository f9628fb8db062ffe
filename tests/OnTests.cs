/*
 * Exercises the On.World and On.FileHelpers hook events against World and FileHelpers. A handler
 * receives orig and the call's arguments and may change them or the result. Handlers stack, with
 * the one added last outermost, and each stops applying once it is removed. A theory adds and
 * removes every event with a handler that passes everything on to orig.
 */
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Xunit;

public class OnTests
{
    [Fact]
    public void World_hooks_wrap_methods_and_constructors_until_removed()
    {
        var world = new World("Hooked", "seed");
        On.World.hook_GetWorldList addWorld = orig => orig().Append(new World("Extra", "x")).ToList();
        // The constructor hook calls orig with a changed seed, so the new World stores "changed-"
        // plus the given seed.
        On.World.hook_ctor_string_string changeSeed = (orig, self, name, seed) => orig(self, name, "changed-" + seed);
        On.World.hook_GetDBPath inner = (orig, self) => orig(self) + ".inner";
        On.World.hook_GetDBPath outer = (orig, self) => self.m_name + ":" + orig(self);
        // The path taken before any hook is added is the base for each expected path below.
        string plainPath = world.GetDBPath();

        On.World.GetWorldList += addWorld;
        On.World.ctor_string_string += changeSeed;
        On.World.GetDBPath += inner;
        On.World.GetDBPath += outer;
        Assert.Equal("Extra", World.GetWorldList().Last().m_name);
        Assert.Equal("changed-abc", new World("Forest", "abc").m_seedName);
        // outer was added last, so it wraps inner: "Hooked:" is put around the result that already
        // ends in ".inner".
        Assert.Equal("Hooked:" + plainPath + ".inner", world.GetDBPath());

        On.World.GetWorldList -= addWorld;
        On.World.ctor_string_string -= changeSeed;
        // Removing only outer leaves inner in effect, as the next asserts show.
        On.World.GetDBPath -= outer;
        Assert.DoesNotContain(World.GetWorldList(), w => w.m_name == "Extra");
        Assert.Equal("abc", new World("Forest", "abc").m_seedName);
        Assert.Equal(plainPath + ".inner", world.GetDBPath());
        On.World.GetDBPath -= inner;
        Assert.Equal(plainPath, world.GetDBPath());
    }

    [Fact]
    public void FileHelpers_hooks_see_ref_arguments_and_local_functions()
    {
        TestGame.Write("hooks/b.txt", "b");
        TestGame.Write("hooks/a.txt", "a");
        // CheckMove's source is a ref argument. The hook sees the caller's Cloud, sees orig change
        // it to Local, and then sets Legacy, which the caller receives.
        On.FileHelpers.hook_CheckMove toLegacy = (On.FileHelpers.orig_CheckMove orig, ref FileHelpers.FileSource source, string path) =>
        {
            Assert.Equal(FileHelpers.FileSource.Cloud, source);
            bool moved = orig(ref source, path);
            Assert.Equal(FileHelpers.FileSource.Local, source);
            source = FileHelpers.FileSource.Legacy;
            return moved;
        };
        On.FileHelpers.hook_normalizePath upper = (orig, path) => orig(path).ToUpperInvariant();
        On.FileHelpers.hook_Exists never = (orig, path, source) => false;

        On.FileHelpers.CheckMove += toLegacy;
        On.FileHelpers.normalizePath += upper;
        On.FileHelpers.Exists += never;
        var source = FileHelpers.FileSource.Cloud;
        Assert.True(FileHelpers.CheckMove(ref source, "hooks/a.txt"));
        Assert.Equal(FileHelpers.FileSource.Legacy, source);
        // GetFiles returns upper-case paths, so its results pass through normalizePath. b.txt was
        // written first but still comes second.
        Assert.Equal(new[] { "HOOKS/A.TXT", "HOOKS/B.TXT" }, FileHelpers.GetFiles("hooks", "*.txt", FileHelpers.FileSource.Local));
        Assert.False(FileHelpers.Exists("hooks/a.txt", FileHelpers.FileSource.Local));

        On.FileHelpers.CheckMove -= toLegacy;
        On.FileHelpers.normalizePath -= upper;
        On.FileHelpers.Exists -= never;
        // source is reset to Cloud because the hooked call above left it at Legacy.
        source = FileHelpers.FileSource.Cloud;
        Assert.True(FileHelpers.CheckMove(ref source, "hooks/a.txt"));
        Assert.Equal(FileHelpers.FileSource.Local, source);
        Assert.Equal(new[] { "hooks/a.txt", "hooks/b.txt" }, FileHelpers.GetFiles("hooks", "*.txt", FileHelpers.FileSource.Local));
        Assert.True(FileHelpers.Exists("hooks/a.txt", FileHelpers.FileSource.Local));
    }

    [Theory]
    [InlineData(typeof(On.World))]
    [InlineData(typeof(On.FileHelpers))]
    public void Every_event_can_be_added_and_removed(Type hooks)
    {
        foreach (var hookEvent in hooks.GetEvents())
        {
            // A handler that passes every argument on to orig.
            var invoke = hookEvent.EventHandlerType.GetMethod("Invoke");
            // The handler's first parameter is orig. The compiled lambda invokes orig with the
            // remaining parameters unchanged.
            var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            var handler = Expression.Lambda(hookEvent.EventHandlerType, Expression.Invoke(parameters[0], parameters.Skip(1)), parameters).Compile();
            // The hook events are static, so no target object is passed.
            hookEvent.AddEventHandler(null, handler);
            hookEvent.RemoveEventHandler(null, handler);
        }
        // After every event has been added and removed, FileHelpers still runs without any hook.
        Assert.Equal("local", FileHelpers.GetSourceString(FileHelpers.FileSource.Local));
    }
}
