using System.Runtime.InteropServices;

namespace RaldaVia.SmartCard.CRT288
{
    /// <summary>
    /// Функции библиотеки производителя считывателя CRT-288. Каждая команда: код команды ('Q'),
    /// режим, данные; в ответ код ответа ('P' - успех, 'N' - отказ), коды ошибки и данные.
    /// </summary>
    public static class CRT288API
    {
        private const string Library = "CRT_288.dll";

        [DllImport(Library, CharSet = CharSet.Ansi)]
        public static extern uint CRT288KROpen(string port);

        [DllImport(Library)]
        public static extern uint CRT288KUOpen();

        [DllImport(Library)]
        public static extern int CRT288KRClose(uint handle);

        [DllImport(Library)]
        public static extern int CRT288KUClose(uint handle);

        [DllImport(Library)]
        public static extern int RS232_ExeCommand(uint handle, byte command, byte mode, ushort sendLength, byte[] sendData, ref byte recvCommand, ref byte errorCode, ref byte errorCode2, ref ushort recvSize, [Out] byte[] recvData);

        [DllImport(Library)]
        public static extern int USB_ExeCommand(uint handle, byte command, byte mode, ushort sendLength, byte[] sendData, ref byte recvCommand, ref byte errorCode, ref byte errorCode2, ref ushort recvSize, [Out] byte[] recvData);
    }
}
