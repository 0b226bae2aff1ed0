using System;

namespace HyperCasual.Extensions
{
    /// <summary>
    /// Raises an event with the caller as sender; an event without subscribers is skipped.
    /// </summary>
    public static class EventRaiseExtensions
    {
        public static void Raise(this object sender, EventHandler handler)
        {
            handler?.Invoke(sender, EventArgs.Empty);
        }

        public static void Raise<T>(this object sender, EventHandler<T> handler, T args)
        {
            handler?.Invoke(sender, args);
        }
    }
}
