namespace com.torvinex.pangolin.config
{
    // A config the server offered, applied on the way to the menu.
    public class ConfigLoader
    {
        public class Info
        {
            public string type;
            public string version;
            public string variant;
        }

        public readonly Info ServerInfo;
        private readonly byte[] bytes;

        public ConfigLoader(string type, string version, byte[] bytes)
        {
            ServerInfo = new Info { type = type, version = version, variant = string.Empty };
            this.bytes = bytes;
        }

        // type is "GameConfig" or "LangConfig".
        public void Apply()
        {
            if (ServerInfo.type == "LangConfig")
            {
                LangConfigHandler.Instance.Apply(bytes);
            }
            else
            {
                GameConfigHandler.Instance.Apply(bytes);
            }
        }
    }
}
