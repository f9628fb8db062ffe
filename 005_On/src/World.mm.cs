/*
 * Attaches and detaches handlers on the constructors and methods of the global World type through
 * MonoMod's HookEndpointManager. Each event's add accessor finds its target by reflection, picking
 * one overload by static or instance binding plus an exact parameter-type list, and passes the
 * handler to HookEndpointManager.Add. The remove accessor repeats that lookup and calls Remove.
 * The hook_ delegate types give each handler's signature: the matching orig_ delegate first, then
 * the target's arguments, with the World instance as self for constructors and instance methods.
 * The class holds no state of its own; all registration lives inside HookEndpointManager.
 */
namespace On {
    /// <summary>
    /// Inside namespace On, the bare name World binds to this static class, so the delegate types
    /// are written World.hook_x and World.orig_x. Every reflection lookup uses global::World to
    /// reach the hooked type instead. Without the global:: prefix, typeof would inspect this class,
    /// which declares none of the looked-up constructors or methods, so GetConstructor and
    /// GetMethod would return null.
    /// </summary>
    public static class World {
        /// <summary>
        /// Hooks the parameterless World constructor. The handler receives orig and the
        /// already-allocated instance. Code placed before its orig call sees the object before the
        /// constructor body has run, and code placed after sees the constructed state.
        /// </summary>
        public static event World.hook_ctor ctor {
            // An empty Type array asks GetConstructor for the overload with no parameters, so the
            // (string, bool, bool, FileSource) and (string, string) constructors are not matched.
            // The Instance flag is required because constructors are instance members. Public and
            // NonPublic together let the lookup succeed whatever the constructor's access modifier
            // is.
            add {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_ctor>(typeof(global::World).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
            // This lookup must repeat the add accessor's flags and parameter list exactly, so that
            // Remove is handed the same constructor that Add registered the handler on. Nothing is
            // cached between subscribe and unsubscribe; reflection runs again on every call.
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_ctor>(typeof(global::World).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
        }

        /// <summary>
        /// Hooks the four-parameter constructor. A handler can alter name, loadError, versionError
        /// or fileSource before passing them to orig, or pass them through unchanged.
        /// </summary>
        public static event World.hook_ctor_string_bool_bool_FileSource ctor_string_bool_bool_FileSource {
            // The Type array order (string, bool, bool, FileSource) must match the constructor's
            // declared parameter order. The two bool entries cannot be told apart by type, so only
            // their position maps them to loadError and versionError in the hook delegate.
            add {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_ctor_string_bool_bool_FileSource>(typeof(global::World).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(string),
                    typeof(bool),
                    typeof(bool),
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
            // This uses the same four-entry lookup as the add accessor. If one array were edited
            // and not the other, Remove would be asked about a different overload than Add
            // registered.
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_ctor_string_bool_bool_FileSource>(typeof(global::World).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(string),
                    typeof(bool),
                    typeof(bool),
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
        }

        /// <summary>
        /// Hooks the (string, string) constructor, whose arguments the delegates name name and
        /// seed. A handler can substitute either string before calling orig.
        /// </summary>
        public static event World.hook_ctor_string_string ctor_string_string {
            add {
                // Two string entries select this overload. It also begins with string, but it
                // differs from the four-parameter constructor in both length and second type, so
                // the match is unique.
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_ctor_string_string>(typeof(global::World).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(string),
                    typeof(string)
                }, null), value);
            }
            // The matching removal lookup uses the same two-string signature as the add accessor
            // above.
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_ctor_string_string>(typeof(global::World).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(string),
                    typeof(string)
                }, null), value);
            }
        }

        /// <summary>
        /// Hooks the static GetWorldSavePath(FileSource). The handler gets no self. The string it
        /// returns is what callers of GetWorldSavePath receive, whether it forwards orig's result
        /// or builds its own.
        /// </summary>
        public static event World.hook_GetWorldSavePath GetWorldSavePath {
            add {
                // GetMethod filters by the Static flag. An Instance-only search would not find
                // this method and would return null instead of a MethodInfo.
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_GetWorldSavePath>(typeof(global::World).GetMethod("GetWorldSavePath", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_GetWorldSavePath>(typeof(global::World).GetMethod("GetWorldSavePath", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
        }

        /// <summary>
        /// Hooks the parameterless static GetWorldList. The handler itself returns the
        /// List&lt;World&gt;, so it can hand back orig's list as is, modify it, or return a
        /// different list.
        /// </summary>
        public static event World.hook_GetWorldList GetWorldList {
            add {
                // The empty Type array selects the overload that takes no arguments.
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_GetWorldList>(typeof(global::World).GetMethod("GetWorldList", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_GetWorldList>(typeof(global::World).GetMethod("GetWorldList", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
        }

        /// <summary>
        /// RemoveWorld(string, FileSource) returns void. A handler that does not call orig
        /// therefore keeps the hooked body from running at all, and no return value has to be
        /// supplied.
        /// </summary>
        public static event World.hook_RemoveWorld RemoveWorld {
            add {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_RemoveWorld>(typeof(global::World).GetMethod("RemoveWorld", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(string),
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_RemoveWorld>(typeof(global::World).GetMethod("RemoveWorld", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(string),
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
        }

        /// <summary>
        /// This is the first of two GetDBPath overloads. Instance binding with an empty Type array
        /// picks the one without arguments and leaves GetDBPath(FileSource) to the next event.
        /// </summary>
        public static event World.hook_GetDBPath GetDBPath {
            add {
                // The Instance flag matters here: both GetDBPath overloads are looked up as
                // instance methods, so only the Type array separates them.
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_GetDBPath>(typeof(global::World).GetMethod("GetDBPath", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_GetDBPath>(typeof(global::World).GetMethod("GetDBPath", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
        }

        /// <summary>
        /// This event hooks the same method name as GetDBPath but matches it by its single
        /// FileSource parameter. The _FileSource suffix gives this overload its own event and
        /// delegate types, so handlers for the two cannot be mixed up.
        /// </summary>
        public static event World.hook_GetDBPath_FileSource GetDBPath_FileSource {
            add {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_GetDBPath_FileSource>(typeof(global::World).GetMethod("GetDBPath", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_GetDBPath_FileSource>(typeof(global::World).GetMethod("GetDBPath", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
        }

        /// <summary>
        /// GetMetaPath has three overloads hooked in this class. This one is the instance overload
        /// with no arguments; the others are an instance overload taking FileSource and a static
        /// overload taking (string, FileSource). Each event pairs its own binding flags with its
        /// own Type array to select exactly one.
        /// </summary>
        public static event World.hook_GetMetaPath GetMetaPath {
            add {
                // The instance binding plus the empty parameter list identify the argument-less
                // overload.
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_GetMetaPath>(typeof(global::World).GetMethod("GetMetaPath", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_GetMetaPath>(typeof(global::World).GetMethod("GetMetaPath", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
        }

        /// <summary>
        /// This event covers the instance GetMetaPath overload that takes a FileSource. Its handler
        /// gets self and fileSource and returns the path string callers will see.
        /// </summary>
        public static event World.hook_GetMetaPath_FileSource GetMetaPath_FileSource {
            add {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_GetMetaPath_FileSource>(typeof(global::World).GetMethod("GetMetaPath", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_GetMetaPath_FileSource>(typeof(global::World).GetMethod("GetMetaPath", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
        }

        /// <summary>
        /// This is the only GetMetaPath overload looked up with the Static flag. Its handler has no
        /// self and receives the world name as a string instead. The (string, FileSource) list also
        /// separates it from the instance overloads by arity.
        /// </summary>
        public static event World.hook_GetMetaPath_string_FileSource GetMetaPath_string_FileSource {
            add {
                // If this lookup used Instance, it would search instance overloads, none of which
                // take (string, FileSource), and GetMethod would return null.
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_GetMetaPath_string_FileSource>(typeof(global::World).GetMethod("GetMetaPath", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(string),
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_GetMetaPath_string_FileSource>(typeof(global::World).GetMethod("GetMetaPath", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(string),
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
        }

        /// <summary>
        /// Hooks the static HaveWorld(string). A handler that returns a bool without calling orig
        /// decides the answer alone. For example, returning true makes every name report as
        /// present, because the hooked body never runs.
        /// </summary>
        public static event World.hook_HaveWorld HaveWorld {
            add {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_HaveWorld>(typeof(global::World).GetMethod("HaveWorld", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(string)
                }, null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_HaveWorld>(typeof(global::World).GetMethod("HaveWorld", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(string)
                }, null), value);
            }
        }

        /// <summary>
        /// Hooks the parameterless static GetMenuWorld. Whatever World the handler returns,
        /// including one obtained from orig, is passed back to the caller.
        /// </summary>
        public static event World.hook_GetMenuWorld GetMenuWorld {
            add {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_GetMenuWorld>(typeof(global::World).GetMethod("GetMenuWorld", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_GetMenuWorld>(typeof(global::World).GetMethod("GetMenuWorld", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
        }

        /// <summary>
        /// Hooks the parameterless static GetEditorWorld. It has the same shape as GetMenuWorld,
        /// but the method-name string gives it a separate hook target.
        /// </summary>
        public static event World.hook_GetEditorWorld GetEditorWorld {
            add {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_GetEditorWorld>(typeof(global::World).GetMethod("GetEditorWorld", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_GetEditorWorld>(typeof(global::World).GetMethod("GetEditorWorld", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
        }

        /// <summary>
        /// Hooks the static GenerateSeed. A handler returning orig() leaves the seed as the hooked
        /// method made it, while returning any other string replaces it for every caller.
        /// </summary>
        public static event World.hook_GenerateSeed GenerateSeed {
            add {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_GenerateSeed>(typeof(global::World).GetMethod("GenerateSeed", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_GenerateSeed>(typeof(global::World).GetMethod("GenerateSeed", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
        }

        /// <summary>
        /// Hooks the static GetCreateWorld(string, FileSource). Here the delegates name the second
        /// parameter source rather than fileSource. Delegate parameter names do not take part in
        /// the lookup, which matches only by method name, flags and the Type array.
        /// </summary>
        public static event World.hook_GetCreateWorld GetCreateWorld {
            add {
                // LoadWorld below has the same static (string, FileSource) signature, so only the
                // "GetCreateWorld" name string tells these two lookups apart.
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_GetCreateWorld>(typeof(global::World).GetMethod("GetCreateWorld", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(string),
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_GetCreateWorld>(typeof(global::World).GetMethod("GetCreateWorld", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(string),
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
        }

        /// <summary>
        /// Hooks the parameterless static GetDevWorld. The handler's returned World is what the
        /// caller receives.
        /// </summary>
        public static event World.hook_GetDevWorld GetDevWorld {
            add {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_GetDevWorld>(typeof(global::World).GetMethod("GetDevWorld", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_GetDevWorld>(typeof(global::World).GetMethod("GetDevWorld", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
        }

        /// <summary>
        /// Hooks the instance MoveFiles(FileSource). The handler receives self and the target
        /// source, and it must pass both on to orig for the hooked body to run.
        /// </summary>
        public static event World.hook_MoveFiles MoveFiles {
            add {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_MoveFiles>(typeof(global::World).GetMethod("MoveFiles", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_MoveFiles>(typeof(global::World).GetMethod("MoveFiles", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
        }

        /// <summary>
        /// Hooks the instance SaveWorldMetaData, which takes no arguments and returns nothing. The
        /// handler's only inputs are orig and self.
        /// </summary>
        public static event World.hook_SaveWorldMetaData SaveWorldMetaData {
            add {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_SaveWorldMetaData>(typeof(global::World).GetMethod("SaveWorldMetaData", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_SaveWorldMetaData>(typeof(global::World).GetMethod("SaveWorldMetaData", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[0], null), value);
            }
        }

        /// <summary>
        /// Hooks the static LoadWorld(string, FileSource). The handler returns the World the caller
        /// gets, so it can wrap orig's result or supply its own instance.
        /// </summary>
        public static event World.hook_LoadWorld LoadWorld {
            add {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Add<World.hook_LoadWorld>(typeof(global::World).GetMethod("LoadWorld", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(string),
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
            remove {
                MonoMod.RuntimeDetour.HookGen.HookEndpointManager.Remove<World.hook_LoadWorld>(typeof(global::World).GetMethod("LoadWorld", global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[]
                {
                    typeof(string),
                    typeof(global::FileHelpers.FileSource)
                }, null), value);
            }
        }

        /// <summary>
        /// The orig_ delegates describe how a handler calls on into the hooked member. For
        /// constructors and instance methods, the World instance comes first as self.
        /// EditorBrowsable(Never) only hides these types from IntelliSense; they stay public and
        /// usable.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_ctor(global::World self);

        /// <summary>
        /// The argument order matches the Type array used by the ctor_string_bool_bool_FileSource
        /// lookup, so positional arguments line up with the constructor's parameters.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_ctor_string_bool_bool_FileSource(global::World self, string name, bool loadError, bool versionError, global::FileHelpers.FileSource fileSource);

        /// <summary>
        /// A handler passes name and seed here to run the two-string constructor body on self.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_ctor_string_string(global::World self, string name, string seed);

        /// <summary>
        /// This delegate is static-shaped: there is no self, only the FileSource, and it returns
        /// the path string.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string orig_GetWorldSavePath(global::FileHelpers.FileSource fileSource);

        /// <summary>
        /// Calling this runs GetWorldList and yields its list, which the handler may then return or
        /// change.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.Collections.Generic.List<global::World> orig_GetWorldList();

        /// <summary>
        /// This is a void static form, so a call carries only the name and the source.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_RemoveWorld(string name, global::FileHelpers.FileSource fileSource);

        /// <summary>
        /// This takes self only, matching the argument-less instance GetDBPath.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string orig_GetDBPath(global::World self);

        /// <summary>
        /// This adds the FileSource after self, matching the overload chosen by the single-entry
        /// Type array.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string orig_GetDBPath_FileSource(global::World self, global::FileHelpers.FileSource fileSource);

        /// <summary>
        /// This is the argument-less instance GetMetaPath, called with just self.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string orig_GetMetaPath(global::World self);

        /// <summary>
        /// This is the instance GetMetaPath with a FileSource after self.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string orig_GetMetaPath_FileSource(global::World self, global::FileHelpers.FileSource fileSource);

        /// <summary>
        /// This is static-shaped, with name in place of self, matching the only GetMetaPath lookup
        /// that uses the Static flag.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string orig_GetMetaPath_string_FileSource(string name, global::FileHelpers.FileSource fileSource);

        /// <summary>
        /// Calling this returns the hooked HaveWorld's own answer for the given name.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate bool orig_HaveWorld(string name);

        /// <summary>
        /// This takes no arguments because GetMenuWorld is static and parameterless.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::World orig_GetMenuWorld();

        /// <summary>
        /// This shares GetMenuWorld's shape but is a distinct type, so handlers for the two events
        /// cannot be swapped by accident.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::World orig_GetEditorWorld();

        /// <summary>
        /// Calling this yields the seed string the hooked GenerateSeed produces.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string orig_GenerateSeed();

        /// <summary>
        /// The second parameter is named source here, unlike the fileSource used by LoadWorld's
        /// otherwise identical signature.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::World orig_GetCreateWorld(string name, global::FileHelpers.FileSource source);

        /// <summary>
        /// This is the parameterless static form for GetDevWorld.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::World orig_GetDevWorld();

        /// <summary>
        /// This takes self first and then the target FileSource, in the order MoveFiles declares
        /// them.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_MoveFiles(global::World self, global::FileHelpers.FileSource target);

        /// <summary>
        /// Calling this with self runs the hooked SaveWorldMetaData on that instance.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_SaveWorldMetaData(global::World self);

        /// <summary>
        /// Calling this loads through the hooked LoadWorld and returns its World.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::World orig_LoadWorld(string name, global::FileHelpers.FileSource fileSource);

        /// <summary>
        /// The hook_ delegates are the handler types the events accept. Each starts with its
        /// matching orig_ delegate, followed by the same parameters, and returns the hooked
        /// member's return type. Void hooks, like this constructor hook, therefore return nothing.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void hook_ctor(World.orig_ctor orig, global::World self);

        /// <summary>
        /// The handler's parameters after orig mirror orig_ctor_string_bool_bool_FileSource, so
        /// they can be forwarded to orig unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void hook_ctor_string_bool_bool_FileSource(World.orig_ctor_string_bool_bool_FileSource orig, global::World self, string name, bool loadError, bool versionError, global::FileHelpers.FileSource fileSource);

        /// <summary>
        /// The handler gets self, name and seed; forwarding them to orig runs the constructor body.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void hook_ctor_string_string(World.orig_ctor_string_string orig, global::World self, string name, string seed);

        /// <summary>
        /// The returned string becomes GetWorldSavePath's result for the caller.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string hook_GetWorldSavePath(World.orig_GetWorldSavePath orig, global::FileHelpers.FileSource fileSource);

        /// <summary>
        /// This has no parameters beyond orig; the returned list is what callers of GetWorldList
        /// see.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.Collections.Generic.List<global::World> hook_GetWorldList(World.orig_GetWorldList orig);

        /// <summary>
        /// This is void; skipping orig means the hooked RemoveWorld body does not run.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void hook_RemoveWorld(World.orig_RemoveWorld orig, string name, global::FileHelpers.FileSource fileSource);

        /// <summary>
        /// This pairs with orig_GetDBPath; self is the World whose path is requested.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string hook_GetDBPath(World.orig_GetDBPath orig, global::World self);

        /// <summary>
        /// This is the FileSource variant; its orig parameter type keeps it from being subscribed
        /// to the argument-less GetDBPath event.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string hook_GetDBPath_FileSource(World.orig_GetDBPath_FileSource orig, global::World self, global::FileHelpers.FileSource fileSource);

        /// <summary>
        /// Its return value replaces the argument-less instance GetMetaPath result.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string hook_GetMetaPath(World.orig_GetMetaPath orig, global::World self);

        /// <summary>
        /// This is the instance GetMetaPath handler that also receives the FileSource.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string hook_GetMetaPath_FileSource(World.orig_GetMetaPath_FileSource orig, global::World self, global::FileHelpers.FileSource fileSource);

        /// <summary>
        /// This is the static GetMetaPath handler; it gets name instead of self.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string hook_GetMetaPath_string_FileSource(World.orig_GetMetaPath_string_FileSource orig, string name, global::FileHelpers.FileSource fileSource);

        /// <summary>
        /// The bool it returns is HaveWorld's answer as callers see it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate bool hook_HaveWorld(World.orig_HaveWorld orig, string name);

        /// <summary>
        /// This has no inputs beyond orig; the returned World goes to GetMenuWorld's caller.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::World hook_GetMenuWorld(World.orig_GetMenuWorld orig);

        /// <summary>
        /// This has the same shape as hook_GetMenuWorld but is bound to the GetEditorWorld event.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::World hook_GetEditorWorld(World.orig_GetEditorWorld orig);

        /// <summary>
        /// The returned string is the seed callers of GenerateSeed receive.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string hook_GenerateSeed(World.orig_GenerateSeed orig);

        /// <summary>
        /// The handler receives name and source and returns the World that GetCreateWorld's caller
        /// gets.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::World hook_GetCreateWorld(World.orig_GetCreateWorld orig, string name, global::FileHelpers.FileSource source);

        /// <summary>
        /// This has no inputs beyond orig; it returns the World for GetDevWorld's caller.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::World hook_GetDevWorld(World.orig_GetDevWorld orig);

        /// <summary>
        /// Void instance handler for MoveFiles; the handler must pass self and target to orig for
        /// the move to happen.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void hook_MoveFiles(World.orig_MoveFiles orig, global::World self, global::FileHelpers.FileSource target);

        /// <summary>
        /// Void instance handler for SaveWorldMetaData; the handler's only inputs are orig and
        /// self.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void hook_SaveWorldMetaData(World.orig_SaveWorldMetaData orig, global::World self);

        /// <summary>
        /// The returned World is the result LoadWorld's caller receives.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::World hook_LoadWorld(World.orig_LoadWorld orig, string name, global::FileHelpers.FileSource fileSource);

        /// <summary>
        /// This handler shape takes a FileSource and a System.ValueType state. A struct argument
        /// for state arrives boxed, so a handler must unbox it to its concrete struct type before
        /// reading its fields.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void hook_SourceAction(World.orig_SourceAction orig, global::FileHelpers.FileSource source, global::System.ValueType state);

        /// <summary>
        /// This is like hook_SourceAction but returns a bool, so the handler's return value becomes
        /// the check's result.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate bool hook_SourceCheck(World.orig_SourceCheck orig, global::FileHelpers.FileSource fileSource, global::System.ValueType state);

        /// <summary>
        /// Calling this passes source and the boxed state on unchanged. It receives no self, just
        /// as the static hooks above do.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_SourceAction(global::FileHelpers.FileSource source, global::System.ValueType state);

        /// <summary>
        /// This returns the bool result for the given fileSource and boxed state.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate bool orig_SourceCheck(global::FileHelpers.FileSource fileSource, global::System.ValueType state);
    }
}
