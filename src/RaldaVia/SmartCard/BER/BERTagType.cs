namespace RaldaVia.SmartCard.BER
{
    /// <summary>
    /// Класс тега BER: биты 6-7 первого октета идентификатора.
    /// </summary>
    public enum BERTagType
    {
        Universal = 0,
        Application = 1,
        ContextSpecific = 2,
        Private = 3
    }
}
