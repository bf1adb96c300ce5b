/*
 * Holds news feed links as section and URL lists. CyfvLinksCount is fixed at construction, while
 * the lists start empty and CyNumberOfLinks at 0.
 */
using System.Collections.Generic;

namespace CortexUtility
{
    public struct CydsNewsFeedVariables
    {
        public readonly int CyfvLinksCount;
        public int CyNumberOfLinks;
        public List<string> CyNewsSection;
        public List<string> CyNewsUrl;

        public CydsNewsFeedVariables(int cyfvLinksCount)
        {
            CyfvLinksCount = cyfvLinksCount;
            CyNumberOfLinks = 0;
            CyNewsSection = new List<string>();
            CyNewsUrl = new List<string>();
        }
    }
}
