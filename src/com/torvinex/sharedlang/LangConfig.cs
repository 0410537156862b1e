/*
 * Holds a version, client version bounds and a translation table, read from and written to the
 * numbered keys 1 to 4 of raksha's ProtoInput and ProtoOutput; lookups search Translations by id.
 */
using System;

namespace com.torvinex.sharedlang
{
	public class LangConfig : raksha.RakshaRoot
    {
        public string version = string.Empty;
        public string minimumClientVersion = string.Empty;
        public string maximumClientVersion = string.Empty;
        /// <summary>
        /// Starts empty, not null, so GetTranslationById can search before any read, since
        /// Array.Find throws on a null array.
        /// </summary>
        public Translation[] Translations = new Translation[0];

        public LangConfig()
        {
        }

        public Translation GetTranslationById(string id)
        {
            // Linear scan that returns the first match, or null if there is none, so a repeated id
            // hides the later entries.
            return Array.Find(Translations, o => o.id == id);
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    version = _input.ReadString();
                    break;
                case 2:
                    minimumClientVersion = _input.ReadString();
                    break;
                case 3:
                    maximumClientVersion = _input.ReadString();
                    break;
                case 4:
                    // Replaces the whole array rather than appending to it.
                    Translations = (Translation[])_input.ReadObjects(typeof(Translation));
                    break;
                default:
                    // Unknown keys are skipped, so data carrying extra fields still reads.
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, version);
            _output.Write(2, minimumClientVersion);
            _output.Write(3, maximumClientVersion);
            _output.Write(4, Translations);
        }
	}
}
