/*
 * Drives a CRT288 card reader over either USB or a serial port, choosing the USB or RS232 API call
 * by InfoDevice in every operation. OpenDevice stores the native handle in Handle. The card
 * methods check that Handle is nonzero first, so OpenDevice must run before them, and CloseDevice
 * resets it to 0. The card commands all send command byte 'Q' with a different mode byte, and they
 * treat a zero result with reply command 'P' as success. The reset command stores the ATR and
 * protocol it reads from the reply.
 */
using System;

namespace RaldaVia.SmartCard.CRT288
{
    public class CRT288Info
    {
        public enum Device { Com, Usb }
        
        public Device InfoDevice;
        public string Com;
        public uint Handle;
        public string ATR;
        public SCARDPROTOCOL Protocol;
        /// <summary>
        /// Sent as the single payload byte of the mode '0' command in ColdReset.
        /// </summary>
        public byte CpuMode = (byte)'3';

        public bool OpenDevice()     // used  for  contact IC Card
        {
            if (        InfoDevice ==  Device.Usb) { Handle = CRT288API.CRT288KUOpen(); }
            else { Handle = CRT288API.CRT288KROpen(Com); }
            // A zero handle from either open call means failure, and the rest of the class uses
            // the same zero test to mean no device is open.
            return Handle != 0;
        }

        public int CloseDevice() 
        {
            int result;
            if (        InfoDevice ==  Device.Usb) { result = CRT288API.CRT288KUClose(Handle); }
            else { result = CRT288API.CRT288KRClose(Handle); }
            // Cleared whatever the close call returned, so later calls see the device as closed
            // even if closing failed.
            Handle = 0;
            return result;
        }

        public bool ColdReset()       //IC Card処理開始 (Cold Reset)
        {
            if (Handle != 0)
	        {
		        byte sCommand, sMode;
                ushort sendLength, recvSize;
                byte[] sendBuffer = new byte[1024];
                byte[] recvBuffer = new byte[1024];
                byte recvCommand = 0x00;
                sCommand    = (byte)'Q';        // ASCII '51h'
		        sMode       = (byte)'0';
		        byte ErrCode, ErrCode2;
                ErrCode = ErrCode2 = 0;
                sendLength = 1;
		        recvSize = 0;
                sendBuffer[0] = CpuMode;
		        int result;
                if (InfoDevice == Device.Usb)
                    result = CRT288API.USB_ExeCommand(Handle, sCommand, sMode, sendLength, sendBuffer, ref recvCommand, ref ErrCode, ref ErrCode2, ref recvSize, recvBuffer);
                else
                    result = CRT288API.RS232_ExeCommand(Handle, sCommand, sMode, sendLength, sendBuffer, ref recvCommand, ref ErrCode, ref ErrCode2, ref recvSize, recvBuffer);

		        if (result == 0)
	            {
                    // An 'N' reply is still accepted when it carries more than one byte. The first
                    // reply byte selects the protocol, and the remaining recvSize - 1 bytes form
                    // the ATR.
                    if ((recvCommand == 'P') || (recvCommand == 'N' && recvSize > 1))
                    {
                        int j;
                        string strATR = "";
			            // Each byte becomes two uppercase hex digits; for a reply {'1', 0x3B,
			            // 0x8F} with recvSize 3, ATR is "3B8F" and Protocol is T1.
			            for(j = 1; j < recvSize; j++)
			                strATR += recvBuffer[j].ToString("X2");
                        ATR = strATR;
				        // Any first byte other than '0' or '1' leaves Protocol at its previous
				        // value.
				        switch(recvBuffer[0])
				        {
					        case (byte)'0': Protocol = SCARDPROTOCOL.PROTOCOL_T0; break;
					        case (byte)'1': Protocol = SCARDPROTOCOL.PROTOCOL_T1; break;
				        }
				        return true;
			        }
			        else { throw new Exception("Cold Reset ERROR\r\nError Code:  " + (char)ErrCode + (char)ErrCode2); }       }
                else
                    throw new Exception("Communication Error");
	        }
            else
                throw new Exception("Comm. port is not Opened");
        }
   
        public void PowerOff()        // IC Card 전원 Off
        {
            if (Handle != 0)
	        {
		        byte sCommand, sMode;
                ushort sendLength, recvSize;
                byte[] sendBuffer = new byte[1024];
                byte[] recvBuffer = new byte[1024];
                byte recvCommand = 0x00;       
                sCommand    = (byte)'Q';        // ASCII '51h'
		        sMode       = (byte)'1';

                byte ErrCode, ErrCode2;
                ErrCode = ErrCode2 = 0;
                sendLength = 0;
		        recvSize = 0;
                int result;
                if (InfoDevice == Device.Usb)
                    result = CRT288API.USB_ExeCommand(Handle, sCommand, sMode, sendLength, sendBuffer, ref recvCommand, ref ErrCode, ref ErrCode2, ref recvSize, recvBuffer);
                else
                    result = CRT288API.RS232_ExeCommand(Handle, sCommand, sMode, sendLength, sendBuffer, ref recvCommand, ref ErrCode, ref ErrCode2, ref recvSize, recvBuffer);

                // Only a 'P' reply is checked for; a nonzero result or another reply command also
                // returns without an exception, unlike ColdReset.
                if (result == 0)
                {
                    if (recvCommand == 'P') //END
				        return;
		        }
	        }
            else
                throw new Exception("Comm. port is not Opened");
        }

        public int SendAPDU(uint sendDataSize, byte[] sendData, ref uint recvDataSize, byte[] recvData)
        {
            if (Handle != 0)
	        {
                // Both sizes are narrowed to ushort, so values above 65535 wrap. The caller's
                // recvDataSize is passed in by ref and overwritten with what the call returns.
                ushort lSendLength = (ushort)sendDataSize;
                ushort lRecvSize = (ushort)recvDataSize;
                byte recvCommand = 0;
                byte sCommand = (byte)'Q';        // ASCII '51h'
                byte sMode = (byte)'9';
                byte ErrCode, ErrCode2;
                ErrCode = ErrCode2 = 0;
		        int result;
		        if (InfoDevice == Device.Usb)
                    result = CRT288API.USB_ExeCommand(Handle, sCommand, sMode, lSendLength, sendData, ref recvCommand, ref ErrCode, ref ErrCode2, ref lRecvSize, recvData);
		        else
			        result = CRT288API.RS232_ExeCommand(Handle, sCommand, sMode, lSendLength, sendData, ref recvCommand, ref ErrCode, ref ErrCode2, ref lRecvSize, recvData);
		        // Copied back before the result is checked, so the caller's size is updated even
		        // when an exception follows.
		        recvDataSize = lRecvSize;
                if (result == 0)
                {
                    if (recvCommand == 'P')
                        return 0;
                    else
                        throw new Exception("Send APDU ERROR\r\nError Code:  " + (char)ErrCode + (char)ErrCode2);
                }
                else
                    throw new Exception("Communication Error");
	        }
            else
                throw new Exception("Comm. port is not Opened");
        }

        public SCARDREADERSTATE CheckStatus()
        {
            if (Handle != 0)
	        {
		        byte[] sBuffer = new byte[1024];
                byte[] rBuffer = new byte[1024];
                byte recvCommand = 0x00;
                byte sCommand = (byte)'Q';        // ASCII '51h'
                byte sMode = (byte)'2';
                byte lErrorCode, lErrorCode2;
		        lErrorCode = lErrorCode2 = 0;
		        ushort sendDataSize, recvDataSize;
                sendDataSize = recvDataSize = 0;
		        int result;
		        if (InfoDevice == Device.Usb)
			        result = CRT288API.USB_ExeCommand(Handle, sCommand, sMode, sendDataSize, sBuffer, ref recvCommand, ref lErrorCode, ref lErrorCode2, ref recvDataSize, rBuffer);
		        else
			        result = CRT288API.RS232_ExeCommand(Handle, sCommand, sMode, sendDataSize, sBuffer, ref recvCommand, ref lErrorCode, ref lErrorCode2, ref recvDataSize, rBuffer);
                // Unlike the other commands, every failure here yields STATE_UNAVAILABLE rather
                // than an exception, including when no handle is open. A 'P' reply whose first
                // byte is '0', '1' or '2' counts as a card present.
                if (result == 0)
                {
			        if (recvCommand == 'P')
			        {
                        switch (rBuffer[0])
				        {
					        case (byte)'0': 
					        case (byte)'1':
					        case (byte)'2': return SCARDREADERSTATE.STATE_PRESENT;
				        }
			        }	
                }
			}
		return SCARDREADERSTATE.STATE_UNAVAILABLE;
        }
    }
}
