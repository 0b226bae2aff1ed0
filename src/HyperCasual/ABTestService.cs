/*
 * Decides which test group a player belongs to and reports it through OnRecievedConfiguration.
 * Initialize stores the shared ABTestData and acts on its State. Pending asks the PSDK analytics
 * service for an engagement, Included replays the saved group, and Excluded reports an empty group
 * and tries to send the remove-users event. In a response, the gldVersion parameter becomes the
 * group, and control or missing data leads to Excluded. Each switch to Excluded through SetState
 * tries the remove-users event, which is sent at most once per data object and only when there is
 * a connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HyperCasual.PsdkSupport;
using TabTale.Plugins.PSDK;
using UnityEngine;

namespace HyperCasual
{
    public static class AbTestService
    {
        /// <summary>
        /// The empty default handler lets the event be raised without a null check. Listeners get
        /// the test data and a group name, where an empty string means no test group applies.
        /// </summary>
        public static event Action<ABTestData, string> OnRecievedConfiguration = (ABTestData d, string s) => { };
        public const string ControlGroup = "control";

        /// <summary>
        /// Set only by Initialize when it receives non-null data. Most methods below read it
        /// without a null check, so they need Initialize to have run first.
        /// </summary>
        public static ABTestData testData = null;

        public const string decisionPoint = "needGLD";

        public static PSDKWrapper PSDK => Singleton<PSDKWrapper>.Instance;

        public static void Initialize(MonoBehaviour owner, ABTestData data)
        {
            Log("Initializing");

            // Listeners are still called, with whatever testData holds (null if nothing was stored
            // before) and an empty group.
            if (data == null)
            {
                LogError("Error, AB test data is NULL!");
                OnRecievedConfiguration(testData, string.Empty);
                return;
            }

            testData = data;

            // An unset state is treated as a new player; SetState("Pending") sends nothing,
            // because only Excluded triggers the removal event.
            if(string.IsNullOrEmpty(testData.State))
            {
                SetState("Pending");
            }


            // A state other than these three matches no case, so no callback is raised.
            switch(testData.State)
            {
                case "Pending":
                    {
                        Log($" State is Pending, starting request from PSDK");
                        // The coroutine runs on the owner, so it stops if the owner is destroyed
                        // or its GameObject deactivated.
                        owner.StartCoroutine(RequestResponse());
                    }
                    break;
                case "Included":
                    // If the saved group is not a valid response, LoadSavedGroup switches the
                    // state to Excluded and returns an empty group.
                    var group_name = LoadSavedGroup(testData);
                    Log($"State is Included, Loading cached configuration::{group_name}");
                    OnRecievedConfiguration(testData, group_name);
                    break;

                case "Excluded":
                     Log($" State is Excluded");
                     OnRecievedConfiguration(testData, string.Empty);
                     // SetState is not called here, so this coroutine is what attempts the removal
                     // event for a state loaded as Excluded.
                     owner.StartCoroutine(SendRemoveUsersCoro());
                    break;
            }
        }

        static IEnumerator RequestResponse()
        {
            Log("Requesting Response::Waiting for PSDK");
            yield return new WaitUntil(() => PSDKWrapper.IsPsdkReady);
            Log("Requesting Response:: Requesting engagement");

            // Built once for all attempts; it carries excludeUser when the state is Excluded, or
            // Pending while offline.
            var state_data = GenerateDecisionEventData();
            bool response_incoming = false;

            // Subscribed once before the retries, and both ProcessResponse and HandleNoResponse
            // remove this handler.
            PsdkSingleton<PsdkEventSystem>.Instance.OnRequestEngagementCompleteEvent += ProcessResponse;

            // Up to five attempts, waiting 0.2 s of real time after each refusal, so
            // Time.timeScale has no effect. Five refusals take about 5 × 0.2 = 1.0 s before the
            // loop ends.
            for(int i = 0; i < 5; ++i)
            {
                response_incoming = PSDK.analyticsService.RequestEngagement(decisionPoint, state_data);

                if(response_incoming == true)
                {
                    break;
                }

                yield return new WaitForSecondsRealtime(0.2f);
            }

            // HandleNoResponse runs only if no attempt was accepted and no response has already
            // moved the state out of Pending.
            if (response_incoming == true || testData.State != "Pending")
            {
                // From here the result depends entirely on ProcessResponse being raised; nothing
                // times out.
                Log("Waiting For Response");
            }
            else
            {
                HandleNoResponse();
            }
        }

        static void HandleNoResponse()
        {
            // After unsubscribing, a late response can no longer replace the Excluded state set
            // below.
            PsdkSingleton<PsdkEventSystem>.Instance.OnRequestEngagementCompleteEvent -= ProcessResponse;

            Log("Handling No Response Pending");
            if(testData.State == "Pending")
            {
                SetState("Excluded");
            }
            OnRecievedConfiguration(testData, string.Empty);
        }

        static string LoadSavedGroup(ABTestData testData)
        {
            // Both the control group and a group missing from validResponses give an empty string.
            // Only the unknown group also switches the state to Excluded.
            switch(testData.Group)
            {
                case ControlGroup:
                    return string.Empty;
                default:
                    if (testData.validResponses.Contains(testData.Group))
                    {
                        return testData.Group;
                    }
                    LogWarning($"saved group [{testData.Group}] has no meaning in test:[{testData.test_key}]");
                    SetState("Excluded");
                    return string.Empty;

            }
        }

        static void ProcessResponse(string test_name, Dictionary<string, object> data)
        {
            // Removing the handler first means only the first completed engagement is processed.
            PsdkSingleton<PsdkEventSystem>.Instance.OnRequestEngagementCompleteEvent -= ProcessResponse;

            Log($"Processing Response For::{test_name}");
            LogTestData(test_name, data);

            string group_name = GetGroupNameFromIncomingData(data);
            Log($"Saving Incoming Group Name::{group_name}");

            testData.Group = group_name;

            // Example: gldVersion "B" not in validResponses sets Included here, then
            // LoadSavedGroup changes it to Excluded and listeners get "". A valid "B" is reported
            // as "B".
            SetState(group_name == ControlGroup ? "Excluded" : "Included");

            OnRecievedConfiguration(testData, LoadSavedGroup(testData));
        }

        #region Logging

        static void LogTestData(string test_name, Dictionary<string, object> data)
        {
            Log($"TEST DATA RECEIVED::{test_name} ({data.Count})\n");

            foreach(var pair in data)
            {
                Debug.Log($"\t{pair.Key}::{pair.Value}\n");
            }

        }

        static void Log(string message)
        {
            Debug.Log($"===AB Test Service::{message}");
        }

        static void LogError(string message)
        {
            Debug.LogError($"===AB Test Service::{message}");
        }

        static void LogWarning(string message)
        {
            Debug.LogWarning($"===AB Test Service::{message}");
        }
        #endregion

        //Parse the response about the ab test from the incoming data.
        static string GetGroupNameFromIncomingData(Dictionary<string, object> response_data)
        {
            Log("Generating Group Name");
            // Empty data, a missing parameters key, a missing gldVersion key or an empty value
            // each fall back to ControlGroup, which ProcessResponse turns into Excluded.
            if(response_data == null || response_data.Count == 0)
            {
                Log("Empty Response Data");
                return ControlGroup;
            }

            if(response_data.ContainsKey("parameters") == false)
            {
                Log("Missing Parameters Key");
                return ControlGroup;
            }

            // The casts expect a Dictionary<string, object> and a string; a value of another type
            // throws InvalidCastException.
            var parameters = (Dictionary<string, object>) response_data["parameters"];
            if(parameters.ContainsKey("gldVersion") == false)
            {
                Log("Missing gldVersion Key");
                return ControlGroup;
            }

            string group_name = (string) parameters["gldVersion"];
             group_name = string.IsNullOrEmpty(group_name) ? ControlGroup : group_name;
            Log($"Response Group Name::{group_name}");

        
            return group_name;
        }

        #region State Handling
        /// <summary>
        /// Only Excluded goes on to attempt the removal event; any other state is just stored.
        /// </summary>
        static void SetState (string state)
        {
            Log($"Setting State::{state}");
            testData.State = state;
            if(state == "Excluded")
            {
                SendRemoveUsersEvent();
            }
        }

        #endregion
        #region Remove Users

        //As part of the ABtest process, the designers wanted to stop any users who did not enter the ABTest OR control group, to be removed from any statistics.
        //This is where that event is sent out.
        static Dictionary<string, object> GenerateDecisionEventData()
        {
            // The engagement request carries testName and, only when ShouldBeExcluded is true,
            // excludeUser.
            var data = new Dictionary<string, object>();
            data["testName"] = testData.name;

            bool should_be_excluded = ShouldBeExcluded();
            if(should_be_excluded)
            {
                data["excludeUser"] = true;
            }
            Debug.Log($"AB Test Service::Should Remove::{should_be_excluded}");
            return data;
        }

        /// <summary>
        /// Returns true for Excluded, or for Pending while the PSDK reports no connection; Included
        /// always gives false.
        /// </summary>
        static bool ShouldBeExcluded()
        {
            if (testData.State == "Excluded")
            {
                return true;
            }

            //If the state is pending, and there is no internet, we should exclude the player to avoid the remove user event being cached.
            //If the event is cached it will show up in the statistics, as you cannot remove a user from analytics who is not there yet.
            if(testData.State == "Pending" &&
                PSDK.HasInternetConnection() == false)
            {
                return true;
            }

            return false;
        }


        public static IEnumerator SendRemoveUsersCoro()
        {
            // Waits for the PSDK to be ready; SendRemoveUsersEvent then runs the same checks as
            // any other send.
            Log("Sending remove users::Waiting for PSDK");
            yield return new WaitUntil(() => PSDKWrapper.IsPsdkReady);
            SendRemoveUsersEvent();
        }

        /// <summary>
        /// The four checks run in order, and all must pass. Connectivity here comes from
        /// Application.internetReachability, unlike ShouldBeExcluded, which asks the PSDK.
        /// </summary>
        public static bool ShouldSendRemoveUsersEvent()
        {
            //Validate AB test setup is valid
            if (testData == null)
            {
                LogError("ShouldSendRemoveUsers::No, test is null");
                return false;
            }

            //Validate state
            if(testData.State != "Excluded")
            {
                Log("ShouldSendRemoveUsers::No, state is not excluded");
                return false;
            }

            //Validate event has not yet been sent (do not send event twice)
            if(testData.DidSendRemoveUsers == true)
            {
                Log("ShouldSendRemoveUsers::No, event already sent");
                return false;
            }

            //validate has internet
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                //Remove user event is used just for data processing, we do not want it to be cahced on the device storage.
                Log("ShouldSendRemoveUsers::No, no internet connection");
                return false;
            }

            return true;
        }

        static void SendRemoveUsersEvent()
        {
            //Validate should send event!
            if(ShouldSendRemoveUsersEvent() == false)
            {
                return;
            }
            Log("Sending remove users");
            // Set before sending, so ShouldSendRemoveUsersEvent refuses any later call for the
            // same test data.
            testData.DidSendRemoveUsers = true;

            var data = new Dictionary<string, object>();
            // Sent under the event name removeUsers with only the excludeUser flag.
            data["excludeUser"] = true;

            LogDNA.Send("removeUsers", data);
        }

        #endregion
    }
}
