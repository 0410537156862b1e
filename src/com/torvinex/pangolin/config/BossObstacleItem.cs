/*
 * Carries no fields: reading skips every key and writing emits nothing, so any data stored under
 * this item is dropped on a read-write round trip.
 */
namespace com.torvinex.pangolin.config
{
	public class BossObstacleItem : raksha.RakshaItem
    {
        public BossObstacleItem()
        {
        }

        public BossObstacleItem(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
        }
	}
}
