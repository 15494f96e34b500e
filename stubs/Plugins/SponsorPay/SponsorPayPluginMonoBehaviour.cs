// Stand-in for the SponsorPay Unity plugin's SponsorPayPluginMonoBehaviour (the scene component).
using UnityEngine;

namespace SponsorPay
{
    public class SponsorPayPluginMonoBehaviour : MonoBehaviour
    {
        public static SponsorPayPlugin PluginInstance;

        static SponsorPayPluginMonoBehaviour()
        {
            Engine.OnReset += () => PluginInstance = null;
        }

        protected void Awake()
        {
            Debug.Log("SponsorPay: plugin created on " + name);
            PluginInstance = new SponsorPayPlugin();
            // The plugin object lives on across level loads.
            DontDestroyOnLoad(gameObject);
        }
    }
}
