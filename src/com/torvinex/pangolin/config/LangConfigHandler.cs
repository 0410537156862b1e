/*
 * Gives the program one shared handler for LangConfig data, created the first time Instance is
 * read and named "LangConfig" in its ConfigHandler base.
 */
using com.torvinex.sharedlang;

namespace com.torvinex.pangolin.config
{
    public class LangConfigHandler : ConfigHandler<LangConfig>
    {
        private static LangConfigHandler instance;

        public static LangConfigHandler Instance
        {
            get { return instance ?? (instance = new LangConfigHandler()); }
        }

        private LangConfigHandler()
            : base("LangConfig")
        {
        }
    }
}
