/*
 * Extends VehicleTemplate with player data: a specular map name, liveries, drone ids and a link to
 * a transformation vehicle. Its own fields use keys 50 to 53. ReadKey handles those keys and
 * passes every other key to VehicleTemplate. Write lets the base write first and then adds its own
 * keys.
 */
using System.ComponentModel;
using JsonFx.Json;

namespace com.torvinex.pangolin.config
{
	public class PlayerVehicleTemplate : VehicleTemplate
    {
        [DefaultValue("")]
        public string specular = string.Empty;
        public LiveryItem[] liveries = new LiveryItem[0];
        public string[] droneIds = new string[0];
        [DefaultValue("")]
        public string transformation_id = string.Empty;

        /// <summary>
        /// Cache for transformation. The getter fills it from transformation_id through
        /// GetNpcVehicleDatabaseById when _IsPropertyDirty returns true.
        /// </summary>
        private VehicleTemplate _transformation;

        [JsonIgnore]
        public VehicleTemplate transformation
        {
            get
            {
                if (_IsPropertyDirty(_transformation, transformation_id))
                {
                    _transformation = GetDb<GameConfig>().GetNpcVehicleDatabaseById(transformation_id);
                }

                return _transformation;
            }

            // A null value stores an empty id. The id and the cache change together.
            set
            {
                transformation_id = (value != null ? value.id : string.Empty);
                _transformation = value;
            }
        }

        public PlayerVehicleTemplate()
        {
        }

        public PlayerVehicleTemplate(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 50:
                    specular = _input.ReadString();
                    break;
                case 51:
                    liveries = (LiveryItem[])_input.ReadObjects(typeof(LiveryItem));
                    break;
                case 52:
                    droneIds = _input.ReadStrings();
                    break;
                case 53:
                    transformation_id = _input.ReadString();
                    break;
                default:
                    // Keys other than 50 to 53 are handed to VehicleTemplate's ReadKey rather than
                    // skipped here.
                    base.ReadKey(_key, _input);
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            base.Write(_output);

            if (!string.IsNullOrEmpty(specular))
            {
                _output.Write(50, specular);
            }

            // liveries is checked for null before writing, whereas droneIds below is written
            // without any check.
            if (liveries != null)
            {
                _output.Write(51, liveries);
            }

            _output.Write(52, droneIds);

            if (!string.IsNullOrEmpty(transformation_id))
            {
                _output.Write(53, transformation_id);
            }
        }
	}
}
