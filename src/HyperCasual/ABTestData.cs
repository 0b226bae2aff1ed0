/*
 * ScriptableObject asset that names one A/B test by test_key and lists its valid responses. Its
 * group, state and remove-users flag are stored in PlayerPrefs under keys prefixed by test_key.
 * Every setter saves PlayerPrefs at once, so assigned values persist immediately. Two assets with
 * the same test_key read and write the same stored values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityQuickSheet;

namespace HyperCasual {
    [CreateAssetMenu( fileName ="ABData", menuName = "[HyperCasual]/ABData", order = 1 )]
    public class ABTestData : ScriptableObject
    {
        public string test_key;

        public List<string> validResponses;

        public string Group
        {
            get { return PlayerPrefs.GetString(test_key + "_group", string.Empty); }
            set
            {
                PlayerPrefs.SetString(test_key + "_group", value);
                PlayerPrefs.Save();
            }
        }

        public string State
        {
            get { return PlayerPrefs.GetString(test_key + "_state", string.Empty); }
            set
            {
                PlayerPrefs.SetString(test_key + "_state", value);
                PlayerPrefs.Save();
            }
        }

        public bool DidSendRemoveUsers
        {
            get
            {
                // Stored as an int, so 1 reads true and any other value, including the 0 default,
                // reads false.
                int v = PlayerPrefs.GetInt(test_key + "_remove_users", 0);
                return v == 1;
            }
            set
            {
                PlayerPrefs.SetInt(test_key + "_remove_users", value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }
    }
}
