// Stands in for the game maker's ad/billing/analytics SDK: the SDK's event hub; here it only
// carries the analytics engagement responses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public class PsdkEventSystem : MonoBehaviour
    {
        public event Action<string, Dictionary<string, object>> OnRequestEngagementCompleteEvent;

        internal void RaiseRequestEngagementComplete(string decisionPoint, Dictionary<string, object> response)
        {
            OnRequestEngagementCompleteEvent?.Invoke(decisionPoint, response);
        }
    }
}
