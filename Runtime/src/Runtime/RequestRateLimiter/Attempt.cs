/*
 * One login or request attempt, identified by a normalized key and carrying a success flag.
 */
using System;

namespace Runtime.RequestRateLimiter
{
    public sealed class Attempt
    {
        readonly string _key;
        bool _succeeded;

        public Attempt(string key)
        {
            // The key is lowercased, so keys that differ only in case share one rate-limit entry.
            // A null, empty or whitespace key throws.
            _key = KeyNormalized(key);
        }

        public string Key => _key;
        public bool Succeeded => _succeeded;
        private void SetSucceeded(bool value) => _succeeded = value;

        public void MarkAsSucceeded()
        {
            SetSucceeded(true);
        }

        static string KeyNormalized(string key)
        {
            ArgumentException.ThrowIfNullOrWhiteSpace(key, nameof(key));

            return key.ToLowerInvariant();
        }
    }
}
