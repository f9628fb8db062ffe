/*
 * Declares delegate types that mirror the signatures of methods and constructors on global
 * Character; each instance signature takes the object as self before its own arguments.
 */
using System.ComponentModel;
using MonoMod.RuntimeDetour;
using On;

namespace On
{
    public static partial class Character
    {
        /// <summary>
        /// Never hides these delegates from editor completion lists, but they stay public and
        /// usable.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public delegate void orig_UpdateSwiming(global::Character self, float dt);
        [EditorBrowsable(EditorBrowsableState.Never)]
        public delegate void orig_UpdateWalking(global::Character self, float dt);
        [EditorBrowsable(EditorBrowsableState.Never)]
        public delegate void orig_UpdateWater(global::Character self, float dt);
        [EditorBrowsable(EditorBrowsableState.Never)]
        public delegate bool orig_UseMeleeCamera(global::Character self);
        [EditorBrowsable(EditorBrowsableState.Never)]
        public delegate void orig_UseStamina(global::Character self, float stamina);
        /// <summary>
        /// The static constructor has no instance, so there is no self parameter.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public delegate void orig_cctor();
        /// <summary>
        /// The instance constructor shape passes only the object under construction.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public delegate void orig_ctor(global::Character self);
    }
}
