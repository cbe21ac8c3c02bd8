/*
 * Wraps an ICardReader with card-level operations. Connect takes a lock, checks that a card is
 * present, then opens a shared connection with T=1 and falls back to T=0. GetReaderState reads the
 * reader's state bits. RunCommand and Control pass straight through to the reader. GetResponce and
 * GetChallenge send fixed ISO 7816 commands and check the status with CheckAnswer. Failures are
 * reported through LastErrorMessage, which only Connect and CheckAnswer set and which is never
 * cleared on success. Most operations are virtual so that card-specific subclasses can override
 * them.
 */
using System;
using RaldaVia.SmartCard.Apdu;
using RaldaVia.SmartCard.CardInfos;
using RaldaVia.SmartCard.Types;

namespace RaldaVia.SmartCard
{
    public class PolicyCardBase
    {
        protected ICardReader baseCard;

        public virtual string AtrTemplate 
        {
            get 
            {
                return "drvlic";
            }
        }

        public string LastErrorMessage
        {
            get;
            private set;
        }

        public ICardReader BaseCard
        {
            get 
            {
                return baseCard;
            }
            set 
            {
                baseCard = value;
            }
        }

        /// <summary>
        /// Only Connect takes this lock; every other method calls the reader without it.
        /// </summary>
        protected Object syncRoot = new Object();

        public PolicyCardBase(ICardReader card)
        {
            this.baseCard = card;
        }

        public virtual Boolean Connect()
        {
            lock (syncRoot)
            {
                if (baseCard == null)
                {
                    LastErrorMessage = "Объект работы с картой не инициализирован";
                    return false;
                }

                // Empty and Unknown both count as no card here, so an unreadable reader state also
                // gives the absent-card message.
                if (this.GetReaderState() != PolicyDeviceState.Present)
                {
                    LastErrorMessage = "Карта отсутствует в карт-ридере";
                    return false;
                }

                try
                {
                    // If T=1 returns false, T=0 is tried; if T=1 or this T=0 attempt throws, the
                    // catch tries T=0 again. The reader's message is copied only when a T=0
                    // attempt returns false.
                    if (!baseCard.Connect(SCARDSHAREMODE.SHARE_SHARED, SCARDPROTOCOL.PROTOCOL_T1))
                    {
                        if (!baseCard.Connect(SCARDSHAREMODE.SHARE_SHARED, SCARDPROTOCOL.PROTOCOL_T0))
                        {
                            LastErrorMessage = baseCard.LastErrorMessage;
                            return false;
                        }
                    }
                }
                catch
                {
                    // An exception thrown by this attempt is not caught here and leaves Connect.
                    if (!baseCard.Connect(SCARDSHAREMODE.SHARE_SHARED, SCARDPROTOCOL.PROTOCOL_T0))
                    {
                        LastErrorMessage = baseCard.LastErrorMessage;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Disconnect does not take syncRoot or set LastErrorMessage, and the card is unpowered
        /// rather than left powered.
        /// </summary>
        public virtual void Disconnect()
        {
            if (baseCard != null)
            {
                baseCard.Disconnect(SCARDDISPOSITION.UNPOWER_CARD);
            }
        }

        public PolicyDeviceState GetReaderState()
        {
            if (baseCard == null)
            {
                return PolicyDeviceState.Unknown;
            }

            UInt32 state = baseCard.GetState(false);

            // Present is tested first, so if both the present and empty bits were set the result
            // would be Present.
            if ((state & (uint)SCARDREADERSTATE.STATE_PRESENT) != 0)
            {
                return PolicyDeviceState.Present;
            }
            else if ((state & (uint)SCARDREADERSTATE.STATE_EMPTY) != 0)
            {
                return PolicyDeviceState.Empty;
            }
            else
            {
                return PolicyDeviceState.Unknown;
            }
        }

        public virtual IAPDUAnswer RunCommand(Byte CLA, Byte INS, Byte P1, Byte P2, Byte P3, Int16 Le, Byte[] data)
        {
            return baseCard.RunCommand(CLA, INS, P1, P2, P3, Le, data);
        }

        public virtual void Control(int nControlCode, Byte[] input, out Byte[] output)
        {
            baseCard.Control(nControlCode, input, out output);
        }

        /// <summary>
        /// Sends GET RESPONSE (CLA 00, INS C0) with Le set to length and no data, and throws unless
        /// the status is 90 00.
        /// </summary>
        public CByte GetResponce(Byte length) 
        {
            IAPDUAnswer ans = baseCard.RunCommand(0x00, 0xC0, 0, 0, 0, length, null);

            CheckAnswer(ans, 0x90, 0x00, true);

            return ans.Data;
        }

        /// <summary>
        /// Sends GET CHALLENGE (CLA 00, INS 84) to read length bytes from the card, with the same
        /// throwing check as GetResponce.
        /// </summary>
        public CByte GetChallenge(Byte length)
        {
            IAPDUAnswer ans = baseCard.RunCommand(0x00, 0x84, 0, 0, 0, length, null);

            CheckAnswer(ans, 0x90, 0x00, true);

            return ans.Data;
        }

        /// <summary>
        /// Returns ans unchanged on a match. On a mismatch such as SW1 6A, SW2 82, the message
        /// reads "SW1: 6A SW2: 82". The method then throws, or returns null, so callers that pass
        /// exceptionOnError false must test for null.
        /// </summary>
        public virtual IAPDUAnswer CheckAnswer(IAPDUAnswer ans, byte expectedSW1 = 0x90, byte expectedSW2 = 0x00, bool exceptionOnError = false)
        {
            if (ans.SW1 != expectedSW1 || ans.SW2 != expectedSW2)
            {
                LastErrorMessage = string.Format("Ошибочный ответ от карты. SW1: {0:X2} SW2: {1:X2}", ans.SW1, ans.SW2);

                if (exceptionOnError)
                {
                    throw new Exception(LastErrorMessage);
                }
                else
                {
                    return null;
                }
            }

            return ans;            
        }

        /// <summary>
        /// The base class returns null, and subclasses that can read an ID override this.
        /// </summary>
        public virtual CardID GetCardID()
        {
            return null;
        }
    }
}
