/*
 * Exposes each static method of the global FileHelpers type as a static event, so handlers can be
 * attached around that method at runtime. Each event's add accessor finds its target method by
 * reflection, using the method name and exact parameter types, and passes it with the handler to
 * HookEndpointManager.Add. The matching remove accessor repeats the same lookup and calls
 * HookEndpointManager.Remove. Handlers are hook_ delegates whose first parameter is an orig_
 * delegate with the target's own signature, so a handler receives the original as a callable and
 * decides whether and how to invoke it. The class keeps no state of its own; all registrations are
 * held by HookEndpointManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using MonoMod.RuntimeDetour.HookGen;
#pragma warning disable CS1591

namespace On {
    /// <summary>
    /// The class name matches global::FileHelpers, so every reference to the hooked type is written
    /// with the global:: prefix. Without the prefix, FileHelpers inside namespace On would resolve
    /// to this class, and the reflection lookups would search the wrong type.
    /// </summary>
    public static class FileHelpers
    {
        /// <summary>
        /// The EditorBrowsable attribute on each delegate only hides it from editor completion
        /// lists; it changes nothing at runtime. orig_cctor takes no arguments and returns nothing.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_cctor();
        /// <summary>
        /// The source parameter is passed by ref, so a call through this delegate can change the
        /// caller's FileSource variable as well as return a bool.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate bool orig_CheckMove(ref global::FileHelpers.FileSource source, string filePath);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_MoveToBackup(string filePath);
        /// <summary>
        /// orig_normalizePath takes and returns a single string; its event at the end of the class
        /// resolves its target by a literal name string rather than by "normalizePath".
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string orig_normalizePath(string str);
        /// <summary>
        /// The parameter order here (three strings, then a FileSource) must match the target
        /// exactly, because the ReplaceOldFile event below resolves the method by that same type
        /// sequence.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_ReplaceOldFile(string saveFile, string newFile, string oldFile, global::FileHelpers.FileSource fileSource);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate bool orig_FileExistsSteam(string steamFilePath);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_SteamFileWriteInChunks(string pchFile, byte[] data);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_FileCopyIntoSteam(string source, string target);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_FileCopyOutFromSteam(string steamFilePath, string target, bool deleteOnCloud);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string[] orig_GetFiles(string path, string searchPattern, global::FileHelpers.FileSource fileSource);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate bool orig_Delete(string path, global::FileHelpers.FileSource fileSource);
        /// <summary>
        /// orig_GetLastWriteTime returns a System.DateTime. Any handler for it must therefore
        /// produce a DateTime, either from orig or by constructing one.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.DateTime orig_GetLastWriteTime(string path, global::FileHelpers.FileSource fileSource);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate bool orig_Exists(string path, global::FileHelpers.FileSource fileSource);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_EnsureDirectoryExists(string path);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string orig_GetSourceString(global::FileHelpers.FileSource source);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_SteamMove(string source, string dest);
        /// <summary>
        /// hook_cctor receives only the orig_cctor delegate, because the method it wraps has no
        /// parameters of its own.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void hook_cctor(orig_cctor orig);

        /// <summary>
        /// Each hook_ delegate takes the matching orig_ delegate first and then the target's
        /// parameters in the same order. A handler that never invokes orig skips the original body,
        /// and one that invokes it can alter the arguments before the call or the result after it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate bool hook_CheckMove(orig_CheckMove orig, ref global::FileHelpers.FileSource source, string filePath);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void hook_MoveToBackup(orig_MoveToBackup orig, string filePath);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void hook_ReplaceOldFile(orig_ReplaceOldFile orig, string saveFile, string newFile, string oldFile, global::FileHelpers.FileSource fileSource);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate bool hook_FileExistsSteam(orig_FileExistsSteam orig, string steamFilePath);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void hook_SteamFileWriteInChunks(orig_SteamFileWriteInChunks orig, string pchFile, byte[] data);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void hook_FileCopyIntoSteam(orig_FileCopyIntoSteam orig, string source, string target);
        /// <summary>
        /// deleteOnCloud is forwarded as a plain bool. A handler may pass a different value to orig
        /// than the one it received.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void hook_FileCopyOutFromSteam(orig_FileCopyOutFromSteam orig, string steamFilePath, string target, bool deleteOnCloud);
        /// <summary>
        /// Returns string[]. A handler that replaces GetFiles must supply the array itself; it may
        /// be empty or come from orig.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string[] hook_GetFiles(orig_GetFiles orig, string path, string searchPattern, global::FileHelpers.FileSource fileSource);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate bool hook_Delete(orig_Delete orig, string path, global::FileHelpers.FileSource fileSource);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.DateTime hook_GetLastWriteTime(orig_GetLastWriteTime orig, string path, global::FileHelpers.FileSource fileSource);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate bool hook_Exists(orig_Exists orig, string path, global::FileHelpers.FileSource fileSource);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void hook_EnsureDirectoryExists(orig_EnsureDirectoryExists orig, string path);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string hook_GetSourceString(orig_GetSourceString orig, global::FileHelpers.FileSource source);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void hook_SteamMove(orig_SteamMove orig, string source, string dest);
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate string hook_normalizePath(orig_normalizePath orig, string str);

        /// <summary>
        /// All events use BindingFlags Public | NonPublic | Static, so they can find private static
        /// methods as well as public ones, but never instance methods. Every add or remove repeats
        /// the reflection lookup, because nothing is cached between calls.
        /// </summary>
        public static event hook_CheckMove CheckMove
        {
            add
            {

                // MakeByRefType is required because the target's first parameter is ref
                // FileSource. With a plain typeof(FileSource), the parameter types would not match
                // and GetMethod would return null.
                HookEndpointManager.Add<hook_CheckMove>(typeof(global::FileHelpers).GetMethod("CheckMove", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(global::FileHelpers.FileSource).MakeByRefType(), typeof(string)}, null), value);
            }

            remove
            {

                // Remove receives the handler exactly as given, so detaching needs the same
                // delegate that was attached. The lookup must stay identical to the one in add so
                // that both resolve the same method.
                HookEndpointManager.Remove<hook_CheckMove>(typeof(global::FileHelpers).GetMethod("CheckMove", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(global::FileHelpers.FileSource).MakeByRefType(), typeof(string)}, null), value);
            }
        }
        public static event hook_MoveToBackup MoveToBackup
        {
            add
            {

                // A one-element type array containing string selects MoveToBackup(string). The
                // null binder and null modifiers leave default binding rules in place.
                HookEndpointManager.Add<hook_MoveToBackup>(typeof(global::FileHelpers).GetMethod("MoveToBackup", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string)}, null), value);
            }

            remove
            {

                HookEndpointManager.Remove<hook_MoveToBackup>(typeof(global::FileHelpers).GetMethod("MoveToBackup", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string)}, null), value);
            }
        }
        public static event hook_ReplaceOldFile ReplaceOldFile
        {
            add
            {

                // The types are listed as string, string, string, FileSource. A change in the
                // target's parameter order or count would make this lookup fail, because GetMethod
                // matches the array element by element.
                HookEndpointManager.Add<hook_ReplaceOldFile>(typeof(global::FileHelpers).GetMethod("ReplaceOldFile", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(string), typeof(string), typeof(global::FileHelpers.FileSource)}, null), value);
            }

            remove
            {

                HookEndpointManager.Remove<hook_ReplaceOldFile>(typeof(global::FileHelpers).GetMethod("ReplaceOldFile", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(string), typeof(string), typeof(global::FileHelpers.FileSource)}, null), value);
            }
        }
        public static event hook_FileExistsSteam FileExistsSteam
        {
            add
            {

                // FileExistsSteam is matched by a single string parameter. Its handler returns the
                // bool that stands in for the existence check.
                HookEndpointManager.Add<hook_FileExistsSteam>(typeof(global::FileHelpers).GetMethod("FileExistsSteam", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string)}, null), value);
            }

            remove
            {

                HookEndpointManager.Remove<hook_FileExistsSteam>(typeof(global::FileHelpers).GetMethod("FileExistsSteam", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string)}, null), value);
            }
        }
        public static event hook_SteamFileWriteInChunks SteamFileWriteInChunks
        {
            add
            {

                // typeof(byte[]) matches a parameter declared as a byte array. A parameter
                // declared as some other collection type would not match.
                HookEndpointManager.Add<hook_SteamFileWriteInChunks>(typeof(global::FileHelpers).GetMethod("SteamFileWriteInChunks", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(byte[])}, null), value);
            }

            remove
            {

                HookEndpointManager.Remove<hook_SteamFileWriteInChunks>(typeof(global::FileHelpers).GetMethod("SteamFileWriteInChunks", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(byte[])}, null), value);
            }
        }
        public static event hook_FileCopyIntoSteam FileCopyIntoSteam
        {
            add
            {

                // FileCopyIntoSteam and SteamMove both take two strings, so the method name alone
                // tells these two lookups apart.
                HookEndpointManager.Add<hook_FileCopyIntoSteam>(typeof(global::FileHelpers).GetMethod("FileCopyIntoSteam", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(string)}, null), value);
            }

            remove
            {

                HookEndpointManager.Remove<hook_FileCopyIntoSteam>(typeof(global::FileHelpers).GetMethod("FileCopyIntoSteam", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(string)}, null), value);
            }
        }
        public static event hook_FileCopyOutFromSteam FileCopyOutFromSteam
        {
            add
            {

                // The third entry is typeof(bool), matching deleteOnCloud. Omitting it would
                // search for a two-parameter overload instead.
                HookEndpointManager.Add<hook_FileCopyOutFromSteam>(typeof(global::FileHelpers).GetMethod("FileCopyOutFromSteam", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(string), typeof(bool)}, null), value);
            }

            remove
            {

                HookEndpointManager.Remove<hook_FileCopyOutFromSteam>(typeof(global::FileHelpers).GetMethod("FileCopyOutFromSteam", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(string), typeof(bool)}, null), value);
            }
        }
        public static event hook_GetFiles GetFiles
        {
            add
            {

                // GetFiles is matched on (string, string, FileSource). The normalizePath event
                // near the end targets a separate method and is registered on its own.
                HookEndpointManager.Add<hook_GetFiles>(typeof(global::FileHelpers).GetMethod("GetFiles", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(string), typeof(global::FileHelpers.FileSource)}, null), value);
            }

            remove
            {

                HookEndpointManager.Remove<hook_GetFiles>(typeof(global::FileHelpers).GetMethod("GetFiles", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(string), typeof(global::FileHelpers.FileSource)}, null), value);
            }
        }
        public static event hook_Delete Delete
        {
            add
            {

                // Delete, GetLastWriteTime and Exists share the parameter list (string,
                // FileSource), so each of these lookups relies on its name string being exact.
                HookEndpointManager.Add<hook_Delete>(typeof(global::FileHelpers).GetMethod("Delete", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(global::FileHelpers.FileSource)}, null), value);
            }

            remove
            {

                HookEndpointManager.Remove<hook_Delete>(typeof(global::FileHelpers).GetMethod("Delete", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(global::FileHelpers.FileSource)}, null), value);
            }
        }
        public static event hook_GetLastWriteTime GetLastWriteTime
        {
            add
            {

                // The delegate type argument hook_GetLastWriteTime fixes the handler's return type
                // as DateTime, matching the target method's return.
                HookEndpointManager.Add<hook_GetLastWriteTime>(typeof(global::FileHelpers).GetMethod("GetLastWriteTime", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(global::FileHelpers.FileSource)}, null), value);
            }

            remove
            {

                HookEndpointManager.Remove<hook_GetLastWriteTime>(typeof(global::FileHelpers).GetMethod("GetLastWriteTime", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(global::FileHelpers.FileSource)}, null), value);
            }
        }
        public static event hook_Exists Exists
        {
            add
            {

                // Exists is resolved with the same two types as Delete. The handler's bool result
                // is what the hooked call yields if orig is not invoked.
                HookEndpointManager.Add<hook_Exists>(typeof(global::FileHelpers).GetMethod("Exists", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(global::FileHelpers.FileSource)}, null), value);
            }

            remove
            {

                HookEndpointManager.Remove<hook_Exists>(typeof(global::FileHelpers).GetMethod("Exists", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(global::FileHelpers.FileSource)}, null), value);
            }
        }
        public static event hook_EnsureDirectoryExists EnsureDirectoryExists
        {
            add
            {

                // EnsureDirectoryExists takes one string and returns nothing, so a handler that
                // skips orig leaves the directory step undone.
                HookEndpointManager.Add<hook_EnsureDirectoryExists>(typeof(global::FileHelpers).GetMethod("EnsureDirectoryExists", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string)}, null), value);
            }

            remove
            {

                HookEndpointManager.Remove<hook_EnsureDirectoryExists>(typeof(global::FileHelpers).GetMethod("EnsureDirectoryExists", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string)}, null), value);
            }
        }
        public static event hook_GetSourceString GetSourceString
        {
            add
            {

                // GetSourceString is looked up by its single FileSource parameter. A handler must
                // return a string for each source value it receives.
                HookEndpointManager.Add<hook_GetSourceString>(typeof(global::FileHelpers).GetMethod("GetSourceString", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(global::FileHelpers.FileSource)}, null), value);
            }

            remove
            {

                HookEndpointManager.Remove<hook_GetSourceString>(typeof(global::FileHelpers).GetMethod("GetSourceString", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(global::FileHelpers.FileSource)}, null), value);
            }
        }
        public static event hook_SteamMove SteamMove
        {
            add
            {

                // SteamMove is found by the pair (string, string). A handler receives source and
                // dest in that order and passes them to orig in the same order.
                HookEndpointManager.Add<hook_SteamMove>(typeof(global::FileHelpers).GetMethod("SteamMove", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(string)}, null), value);
            }

            remove
            {

                HookEndpointManager.Remove<hook_SteamMove>(typeof(global::FileHelpers).GetMethod("SteamMove", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string), typeof(string)}, null), value);
            }
        }
        /// <summary>
        /// This event's public name differs from the name string used in its lookup. Subscribers
        /// use normalizePath, while reflection uses the literal below.
        /// </summary>
        public static event hook_normalizePath normalizePath
        {
            add
            {

                // The target is found by this exact literal string, not by "normalizePath". A
                // static method with exactly this name and a single string parameter must exist on
                // FileHelpers, or GetMethod returns null.
                HookEndpointManager.Add<hook_normalizePath>(typeof(global::FileHelpers).GetMethod("<GetFiles>g__normalizePath|11_0", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string)}, null), value);
            }

            remove
            {

                // remove must use the same literal as add, otherwise it would resolve a different
                // method or none at all.
                HookEndpointManager.Remove<hook_normalizePath>(typeof(global::FileHelpers).GetMethod("<GetFiles>g__normalizePath|11_0", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[]{typeof(string)}, null), value);
            }
        }
    }
}
