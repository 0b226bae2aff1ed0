/*
 * Event arguments carrying one value, set once in the constructor.
 */
using System;

namespace HyperCasual.Data
{
    public class ValueArgs<T> : EventArgs
    {
        public T Target { get; private set; }

        public ValueArgs(T target)
        {
            Target = target;
        }
    }
}
