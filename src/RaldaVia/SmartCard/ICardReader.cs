/*
 * Contract PolicyCard uses to reach a card: connect with a share mode and protocol, send APDUs
 * through RunCommand, query state, send control codes and disconnect.
 */
using RaldaVia.SmartCard.Apdu;

namespace RaldaVia.SmartCard
{
    /// <summary>
    /// Считыватель карт, с которым работают PolicyCardBase и терминал.
    /// </summary>
    public interface ICardReader
    {
        string ReaderName { get; }
        string LastErrorMessage { get; }
        bool Connect(SCARDSHAREMODE shareMode, SCARDPROTOCOL protocol);
        void Disconnect(SCARDDISPOSITION disposition);
        uint GetState(bool waitUntilChange);
        IAPDUAnswer RunCommand(byte CLA, byte INS, byte P1, byte P2, byte Lc, short Le, byte[] Data);
        void Control(int nControlCode, byte[] input, out byte[] output);
    }

    /// <summary>
    /// Unknown, no card, or card in the reader.
    /// </summary>
    public enum PolicyDeviceState
    {
        Unknown,
        Empty,
        Present
    }
}
