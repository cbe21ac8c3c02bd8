namespace RaldaVia.SmartCard.Apdu
{
    /// <summary>
    /// Ответ карты: данные и слово состояния SW1 SW2.
    /// </summary>
    public interface IAPDUAnswer
    {
        byte SW1 { get; }
        byte SW2 { get; }
        byte[] Data { get; }
    }

    /// <summary>
    /// Команда карте: CLA INS P1 (Byte_0) P2 (Byte_1) Lc (Byte_2), Le (Int16_0) и данные.
    /// </summary>
    public interface IAPDUCommand
    {
        byte CLA { get; }
        byte INS { get; }
        byte Byte_0 { get; }
        byte Byte_1 { get; }
        byte Byte_2 { get; }
        short Int16_0 { get; }
        byte[] Data { get; }
    }

    /// <summary>
    /// Команда с расширенной длиной данных.
    /// </summary>
    public interface IAPDUCommandExtended : IAPDUCommand
    {
        short LcEx { get; }
    }
}
