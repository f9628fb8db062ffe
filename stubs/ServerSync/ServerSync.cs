// Stand-in for the ServerSync library (not served here): a synced value without the network. A
// value set here is what the server would send to every client.
using System;

namespace ServerSync
{
    /// <summary>The settings a plug-in syncs, known by its name.</summary>
    public class ConfigSync
    {
        public string Name { get; }

        public ConfigSync(string name) => Name = name;
    }

    public class CustomSyncedValue<T>
    {
        private T value;

        public ConfigSync ConfigSync { get; }
        public string Identifier { get; }

        /// <summary>Raised on each set.</summary>
        public event Action ValueChanged;

        public CustomSyncedValue(ConfigSync configSync, string identifier, T value = default)
        {
            ConfigSync = configSync;
            Identifier = identifier;
            this.value = value;
        }

        public T Value
        {
            get => value;
            set
            {
                this.value = value;
                ValueChanged?.Invoke();
            }
        }
    }
}
