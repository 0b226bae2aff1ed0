// Stands in for the game maker's ad/billing/analytics SDK: the outcome of an ad request. An ad that shows
// stays up for one frame and then closes; Done calls back once it has closed (at once if it already has).
using System;
using System.Collections;
using UnityEngine;

namespace HyperCasual.PsdkSupport
{
    public class AdResult
    {
        private readonly bool result;
        private bool closed;
        private Action<bool> callbacks;

        internal AdResult(bool result, MonoBehaviour host)
        {
            this.result = result;
            if (result)
            {
                host.StartCoroutine(Close());
            }
            else
            {
                closed = true;
            }
        }

        private IEnumerator Close()
        {
            yield return null;
            closed = true;
            callbacks?.Invoke(result);
        }

        public void Done(Action<bool> callback)
        {
            if (closed)
            {
                callback(result);
            }
            else
            {
                callbacks += callback;
            }
        }
    }
}
