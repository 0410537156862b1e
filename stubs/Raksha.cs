// Stands in for the raksha config runtime: generated-style config items over the protobuf wire format.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google.Protobuf;

namespace raksha
{
    public abstract class RakshaItem
    {
        private readonly RakshaRoot _root;

        public RakshaItem()
        {
        }

        public RakshaItem(RakshaRoot root)
        {
            _root = root;
        }

        protected abstract void ReadKey(int _key, ProtoInput _input);

        public abstract void Write(ProtoOutput _output);

        internal void ReadAll(ProtoInput input)
        {
            for (int key; (key = input.NextKey()) != 0;)
            {
                ReadKey(key, input);
            }
        }

        public T GetDb<T>() where T : RakshaRoot => _root as T ?? RakshaRoot.Loaded<T>();

        // A linked property refetches when nothing is cached or the cache's id ("id", the shop's "Id") differs.
        protected bool _IsPropertyDirty(RakshaItem cached, string id)
        {
            return cached == null || (cached.GetType().GetField("id") ?? cached.GetType().GetField("Id")).GetValue(cached) as string != id;
        }

        protected string[] _GetListIds<T>(T[] items, Func<T, string> idOf) => items == null ? new string[0] : items.Select(idOf).ToArray();
    }

    public abstract class RakshaRoot : RakshaItem
    {
        private static readonly Dictionary<Type, RakshaRoot> loaded = new Dictionary<Type, RakshaRoot>();

        public static T Loaded<T>() where T : RakshaRoot => loaded.TryGetValue(typeof(T), out var root) ? (T)root : null;

        // Reading makes this the loaded root of its type.
        public void Read(byte[] data)
        {
            ReadAll(new ProtoInput(data, this));
            loaded[GetType()] = this;
        }

        public byte[] ToBytes() => ProtoOutput.Bytes(this).ToByteArray();
    }

    public class ProtoInput
    {
        private readonly CodedInputStream _in;
        private readonly RakshaRoot _root;

        internal ProtoInput(byte[] data, RakshaRoot root)
        {
            _in = new CodedInputStream(data);
            _root = root;
        }

        internal int NextKey() => WireFormat.GetTagFieldNumber(_in.ReadTag());
        public void Skip() => _in.SkipLastField();
        public string ReadString() => _in.ReadString();
        public float ReadFloat() => _in.ReadFloat();
        public int ReadInt() => _in.ReadInt32();
        public int ReadIntZ() => _in.ReadSInt32();
        public uint ReadUint() => _in.ReadUInt32();
        public long ReadLong() => _in.ReadInt64();
        public bool ReadBool() => _in.ReadBool();

        public string[] ReadStrings()
        {
            var list = new List<string>();
            for (var inner = new CodedInputStream(_in.ReadBytes().ToByteArray()); !inner.IsAtEnd;)
            {
                list.Add(inner.ReadString());
            }
            return list.ToArray();
        }

        public RakshaItem ReadObject(Type type) => ReadItem(type, _in.ReadBytes());

        // Elements of an abstract type carry their concrete type's name before their bytes.
        public Array ReadObjects(Type type)
        {
            var list = new List<RakshaItem>();
            for (var inner = new CodedInputStream(_in.ReadBytes().ToByteArray()); !inner.IsAtEnd;)
            {
                Type concrete = type.IsAbstract ? type.Assembly.GetType(type.Namespace + "." + inner.ReadString()) : type;
                list.Add(ReadItem(concrete, inner.ReadBytes()));
            }
            Array array = Array.CreateInstance(type, list.Count);
            Array.Copy(list.ToArray(), array, list.Count);
            return array;
        }

        private RakshaItem ReadItem(Type type, ByteString bytes)
        {
            var item = (RakshaItem)Activator.CreateInstance(type, _root);
            item.ReadAll(new ProtoInput(bytes.ToByteArray(), _root));
            return item;
        }
    }

    public class ProtoOutput
    {
        private readonly MemoryStream _stream = new MemoryStream();
        private readonly CodedOutputStream _out;

        public ProtoOutput()
        {
            _out = new CodedOutputStream(_stream);
        }

        public byte[] ToArray()
        {
            _out.Flush();
            return _stream.ToArray();
        }

        private ByteString Packed(Action<CodedOutputStream> write)
        {
            var inner = new ProtoOutput();
            write(inner._out);
            return ByteString.CopyFrom(inner.ToArray());
        }

        private CodedOutputStream Tag(int key, WireFormat.WireType type)
        {
            _out.WriteTag(key, type);
            return _out;
        }

        public void Write(int key, string value) => Tag(key, WireFormat.WireType.LengthDelimited).WriteString(value ?? string.Empty);
        public void Write(int key, float value) => Tag(key, WireFormat.WireType.Fixed32).WriteFloat(value);
        public void Write(int key, int value) => Tag(key, WireFormat.WireType.Varint).WriteInt32(value);
        public void WriteZ(int key, int value) => Tag(key, WireFormat.WireType.Varint).WriteSInt32(value);
        public void Write(int key, uint value) => Tag(key, WireFormat.WireType.Varint).WriteUInt32(value);
        public void Write(int key, long value) => Tag(key, WireFormat.WireType.Varint).WriteInt64(value);
        public void Write(int key, bool value) => Tag(key, WireFormat.WireType.Varint).WriteBool(value);

        // A null array is written empty.
        public void Write(int key, string[] values)
        {
            ByteString bytes = Packed(o => Array.ForEach(values ?? new string[0], v => o.WriteString(v ?? string.Empty)));
            Tag(key, WireFormat.WireType.LengthDelimited).WriteBytes(bytes);
        }

        // A null item is left out.
        public void Write(int key, RakshaItem item)
        {
            if (item != null)
            {
                Tag(key, WireFormat.WireType.LengthDelimited).WriteBytes(Bytes(item));
            }
        }

        public void Write<T>(int key, T[] items) where T : RakshaItem
        {
            ByteString bytes = Packed(o => Array.ForEach(items ?? new T[0], item =>
            {
                if (typeof(T).IsAbstract)
                {
                    o.WriteString(item.GetType().Name);
                }
                o.WriteBytes(Bytes(item));
            }));
            Tag(key, WireFormat.WireType.LengthDelimited).WriteBytes(bytes);
        }

        internal static ByteString Bytes(RakshaItem item)
        {
            var output = new ProtoOutput();
            item.Write(output);
            return ByteString.CopyFrom(output.ToArray());
        }
    }
}
