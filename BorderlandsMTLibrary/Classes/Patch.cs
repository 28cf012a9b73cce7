/*
 * Records one patch's name, game, address, offset and the bytes it replaced. Protobuf-net
 * identifies each property by its field number 1 to 5, so renumbering would break stored backups.
 */
using BorderlandsMTLibrary.Games;
using ProtoBuf;

namespace BorderlandsMTLibrary.Classes
{
    /// <summary>
    /// The original bytes of one patch.
    /// </summary>
    [ProtoContract]
    public class Patch
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public GamesEnum Game { get; set; }

        [ProtoMember(3)]
        public int Address { get; set; }

        [ProtoMember(4)]
        public int Offset { get; set; }

        [ProtoMember(5)]
        public byte[] OriginalBytes { get; set; }
    }
}
