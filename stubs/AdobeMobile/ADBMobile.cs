// Stand-in for the Adobe Mobile analytics SDK (com.adobe.mobile.ADBMobile): records each call in Calls
// and sends nothing.
using System.Collections.Generic;

namespace com.adobe.mobile
{
    public static class ADBMobile
    {
        /// <summary>Every call made, in order, e.g. "CollectLifecycleData(launch.data=added)".</summary>
        public static readonly List<string> Calls = new List<string>();

        public static void SetContext()
        {
            Calls.Add("SetContext()");
        }

        public static void CollectLifecycleData(Dictionary<string, object> cdata = null)
        {
            List<string> pairs = new List<string>();
            if (cdata != null)
            {
                foreach (KeyValuePair<string, object> pair in cdata)
                {
                    pairs.Add(pair.Key + "=" + pair.Value);
                }
            }
            Calls.Add("CollectLifecycleData(" + string.Join(",", pairs) + ")");
        }

        public static void PauseCollectingLifecycleData()
        {
            Calls.Add("PauseCollectingLifecycleData()");
        }
    }
}
