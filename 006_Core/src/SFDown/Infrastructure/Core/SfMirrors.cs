using System.Collections.Generic;

namespace SFDown.Infrastructure.Core
{
    public class SfMirrors
    {
        /// <summary>
        /// Host names of the SourceForge download mirrors, tried in this order. A caller may set
        /// its own (a "host:port" works too).
        /// </summary>
        public static IList<string> Mirrors { get; set; } = new List<string>
            {
                "heanet.dl.sourceforge.net",
                "kent.dl.sourceforge.net",
                "netcologne.dl.sourceforge.net",
                "switch.dl.sourceforge.net",
                "freefr.dl.sourceforge.net",
                "garr.dl.sourceforge.net",
                "superb-dca2.dl.sourceforge.net",
                "iweb.dl.sourceforge.net",
                "jaist.dl.sourceforge.net",
                "nchc.dl.sourceforge.net",
                "ufpr.dl.sourceforge.net",
                "internode.dl.sourceforge.net"
            };
    }
}
