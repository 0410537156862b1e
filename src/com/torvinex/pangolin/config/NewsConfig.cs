/*
 * Describes a news entry: an id, an image name, display conditions, an external link button flag
 * and five text references. Each text is stored as a serialized id string and exposed through a
 * JSON-ignored property, which resolves the id to a Translation via
 * GetDb<com.torvinex.sharedlang.LangConfig>() and caches it. ReadKey and Write move keys 1 to 9
 * between the stream and the fields. Only the id strings are read or written, never the resolved
 * Translation objects.
 */
using System.ComponentModel;

using JsonFx.Json;


namespace com.torvinex.pangolin.config
{
	public class NewsConfig : raksha.RakshaItem
    {
        /// <summary>
        /// Key 1. Unlike the id in some templates, it is written only when it is non-empty.
        /// </summary>
        [DefaultValue("")]
        public string id = string.Empty;
        [DefaultValue("")]
        public string titleText_id = string.Empty;

        private com.torvinex.sharedlang.Translation _titleText;

        /// <summary>
        /// GetTranslationById runs only when _IsPropertyDirty returns true for the cached value and
        /// titleText_id; otherwise the cached Translation is returned, so repeated reads do not
        /// repeat the lookup. The setter stores value.id, or an empty string for null, together
        /// with the cached object.
        /// </summary>
        [JsonIgnore]
        public com.torvinex.sharedlang.Translation titleText
        {
            get
            {
                if (_IsPropertyDirty(_titleText, titleText_id))
                {
                    _titleText = GetDb<com.torvinex.sharedlang.LangConfig>().GetTranslationById(titleText_id);
                }

                return _titleText;
            }

            set
            {
                titleText_id = (value != null ? value.id : string.Empty);
                _titleText = value;
            }
        }
        [DefaultValue("")]
        public string bodyText_id = string.Empty;

        private com.torvinex.sharedlang.Translation _bodyText;

        /// <summary>
        /// Uses the same lazy lookup as titleText, keyed by bodyText_id. If bodyText_id is assigned
        /// directly, _IsPropertyDirty decides on the next read whether to reload.
        /// </summary>
        [JsonIgnore]
        public com.torvinex.sharedlang.Translation bodyText
        {
            get
            {
                if (_IsPropertyDirty(_bodyText, bodyText_id))
                {
                    _bodyText = GetDb<com.torvinex.sharedlang.LangConfig>().GetTranslationById(bodyText_id);
                }

                return _bodyText;
            }

            set
            {
                bodyText_id = (value != null ? value.id : string.Empty);
                _bodyText = value;
            }
        }

        [DefaultValue("")]
        public string buttonText_id = string.Empty;

        private com.torvinex.sharedlang.Translation _buttonText;

        /// <summary>
        /// Resolves buttonText_id through the same cached Translation lookup.
        /// </summary>
        [JsonIgnore]
        public com.torvinex.sharedlang.Translation buttonText
        {
            get
            {
                if (_IsPropertyDirty(_buttonText, buttonText_id))
                {
                    _buttonText = GetDb<com.torvinex.sharedlang.LangConfig>().GetTranslationById(buttonText_id);
                }

                return _buttonText;
            }

            set
            {
                buttonText_id = (value != null ? value.id : string.Empty);
                _buttonText = value;
            }
        }

        /// <summary>
        /// A plain string with no lookup behind it, written under key 5 when non-empty.
        /// </summary>
        [DefaultValue("")]
        public string characterImage = string.Empty;
        /// <summary>
        /// Nested StatCondition objects. Reading key 6 replaces the whole array, and Write emits it
        /// whenever it is non-null.
        /// </summary>
        public StatCondition[] conditions = new StatCondition[0];
        /// <summary>
        /// False by default and written under key 7 only when true.
        /// </summary>
        [DefaultValue(false)]
        public bool showExternalLinkButton;
        [DefaultValue("")]
        public string externalLinkButtonText_id = string.Empty;

        private com.torvinex.sharedlang.Translation _externalLinkButtonText;

        /// <summary>
        /// Resolves externalLinkButtonText_id through the same cached Translation lookup.
        /// </summary>
        [JsonIgnore]
        public com.torvinex.sharedlang.Translation externalLinkButtonText
        {
            get
            {
                if (_IsPropertyDirty(_externalLinkButtonText, externalLinkButtonText_id))
                {
                    _externalLinkButtonText = GetDb<com.torvinex.sharedlang.LangConfig>().GetTranslationById(externalLinkButtonText_id);
                }

                return _externalLinkButtonText;
            }

            set
            {
                externalLinkButtonText_id = (value != null ? value.id : string.Empty);
                _externalLinkButtonText = value;
            }
        }
        [DefaultValue("")]
        public string externalLink_id = string.Empty;

        private com.torvinex.sharedlang.Translation _externalLink;

        /// <summary>
        /// The link is stored as a Translation reference, not a plain string, and is resolved from
        /// externalLink_id through the same cached lookup.
        /// </summary>
        [JsonIgnore]
        public com.torvinex.sharedlang.Translation externalLink
        {
            get
            {
                if (_IsPropertyDirty(_externalLink, externalLink_id))
                {
                    _externalLink = GetDb<com.torvinex.sharedlang.LangConfig>().GetTranslationById(externalLink_id);
                }

                return _externalLink;
            }

            set
            {
                externalLink_id = (value != null ? value.id : string.Empty);
                _externalLink = value;
            }
        }

        public NewsConfig()
        {
        }

        public NewsConfig(raksha.RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Only the id strings are assigned here. The Translation properties pick up new ids on
        /// their next access, whenever _IsPropertyDirty reports a change. Unknown keys are skipped.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    titleText_id = _input.ReadString();
                    break;
                case 3:
                    bodyText_id = _input.ReadString();
                    break;
                case 4:
                    buttonText_id = _input.ReadString();
                    break;
                case 5:
                    characterImage = _input.ReadString();
                    break;
                case 6:
                    conditions = (StatCondition[])_input.ReadObjects(typeof(StatCondition));
                    break;
                case 7:
                    showExternalLinkButton = _input.ReadBool();
                    break;
                case 8:
                    externalLinkButtonText_id = _input.ReadString();
                    break;
                case 9:
                    externalLink_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Each string key is left out when null or empty, and the flag is left out when false. A
        /// default entry therefore writes only key 6, because conditions starts as a non-null empty
        /// array.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(id))
            {
                _output.Write(1, id);
            }

            if (!string.IsNullOrEmpty(titleText_id))
            {
                _output.Write(2, titleText_id);
            }

            if (!string.IsNullOrEmpty(bodyText_id))
            {
                _output.Write(3, bodyText_id);
            }

            if (!string.IsNullOrEmpty(buttonText_id))
            {
                _output.Write(4, buttonText_id);
            }

            if (!string.IsNullOrEmpty(characterImage))
            {
                _output.Write(5, characterImage);
            }

            if (conditions != null)
            {
                _output.Write(6, conditions);
            }

            if (showExternalLinkButton)
            {
                _output.Write(7, showExternalLinkButton);
            }

            if (!string.IsNullOrEmpty(externalLinkButtonText_id))
            {
                _output.Write(8, externalLinkButtonText_id);
            }

            if (!string.IsNullOrEmpty(externalLink_id))
            {
                _output.Write(9, externalLink_id);
            }
        }
	}
}
