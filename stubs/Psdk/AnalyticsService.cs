// Stands in for the game maker's ad/billing/analytics SDK: a small analytics server. Campaigns map a
// decision point to variants; an engagement request answers one of them at random on the next frame.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HyperCasual.PsdkSupport;

namespace TabTale.Plugins.PSDK
{
    public class AnalyticsService
    {
        private static readonly Dictionary<string, Dictionary<string, object>[]> campaigns = new Dictionary<string, Dictionary<string, object>[]>();

        private readonly MonoBehaviour wrapper;

        internal AnalyticsService(MonoBehaviour wrapper)
        {
            this.wrapper = wrapper;
        }

        public static void SetCampaign(string decisionPoint, params Dictionary<string, object>[] variants)
        {
            campaigns[decisionPoint] = variants;
        }

        public static void Clear()
        {
            campaigns.Clear();
        }

        public bool RequestEngagement(string decisionPoint, Dictionary<string, object> parameters)
        {
            if (!PSDKWrapper.IsPsdkReady || Application.internetReachability == NetworkReachability.NotReachable)
            {
                return false;
            }
            wrapper.StartCoroutine(Respond(decisionPoint));
            return true;
        }

        private IEnumerator Respond(string decisionPoint)
        {
            yield return null;
            var response = new Dictionary<string, object>();
            if (campaigns.TryGetValue(decisionPoint, out var variants) && variants.Length > 0)
            {
                var variant = variants[Random.Range(0, variants.Length)];
                response["parameters"] = new Dictionary<string, object>(variant);
            }
            PsdkSingleton<PsdkEventSystem>.Instance.RaiseRequestEngagementComplete(decisionPoint, response);
        }
    }
}
