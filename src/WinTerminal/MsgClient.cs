using WinTerminal.MsgServiceReference;

namespace WinTerminal
{
    /// <summary>
    /// Клиент сервиса MsgService с конечной точкой из App.config.
    /// </summary>
    public class MsgClient : MsgServiceClient
    {
        public MsgClient()
            : base("BasicHttpBinding_MsgService")
        {
        }
    }
}
