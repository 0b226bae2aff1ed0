// Stands in for the game maker's ad/billing/analytics SDK: the outcome of an ad request. Here an ad
// closes as soon as it is shown, so the result is known at once and Done calls back at once.
using System;

namespace HyperCasual.PsdkSupport
{
    public class AdResult
    {
        private readonly bool result;

        internal AdResult(bool result)
        {
            this.result = result;
        }

        public void Done(Action<bool> callback)
        {
            callback(result);
        }
    }
}
