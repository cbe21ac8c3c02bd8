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
    /// Команда карте: CLA INS P1 P2 Lc, Le и данные.
    /// </summary>
    public interface IAPDUCommand
    {
        byte CLA { get; }
        byte INS { get; }
        byte P1 { get; }
        byte P2 { get; }
        byte Lc { get; }
        short Le { get; }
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
