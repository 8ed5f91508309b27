// Stand-in for the SocialConnector share plug-in, which can't run here: PostMessage logs the service,
// the text and the image path instead of opening the share sheet.
using UnityEngine;

namespace SocialConnector
{
    public enum ServiceType { Twitter, Facebook }

    public static class SocialConnector
    {
        public static void PostMessage(ServiceType type, string text, string url, string imagePath)
        {
            Debug.Log("[SocialConnector] " + type + " text=\"" + text.Replace("\n", "\\n") + "\" image=" + imagePath);
        }
    }
}
