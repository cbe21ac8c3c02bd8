/*
 * Event data carrying one reader state, fixed at construction and read-only through State.
 */
using System;


namespace RaldaVia.SmartCard
{
    public class SCardReaderStateChangedArg : EventArgs
    {
        private SCARDREADERSTATE state;

        public SCARDREADERSTATE State
        {
            get
            {
                return this.state;
            }
        }

        public SCardReaderStateChangedArg(SCARDREADERSTATE state)
        {
            this.state = state;
        }
    }
}
