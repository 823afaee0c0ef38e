/*
 * Recognises CMM error lines and turns them into the library's error data for FdcClient.
 * IsMyResponse claims any line containing "ERROR " unless it also contains ",W%", plus one exact
 * emergency-stop line. UnpackRawCmmResponse reads the hexadecimal code after "0x", maps listed
 * codes to named errors and keeps the raw line as the long description.
 */
using System;
using System.Linq;
using ChameleonCmmLib.Messages;
using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Utility;

namespace ChameleonCmmLib.FDC
{
    /// <summary>
    ///     Error is a notification from the cmm that it experienced an error.
    ///     The client should deal with the error, accordingly. It is unsolicited.
    /// </summary>
    internal class FdcError : ChameleonCmmLib.Messages.Error, IChmlnClientMessage
    {
        #region CLASS_INITIALIZATION

        public FdcError() :base() { }

        /// <summary>
        ///  Copy Constructor
        /// </summary>
        /// <param name="msg"></param>
        public FdcError(Messages.Error msg) : base(msg) { }

        #endregion
        #region IChmlnClientMessage Interface Implementation
        public IChmlnClientMessage Clone()
        {
            return new FdcError(this);
        }

        public IChmlnClientMessage Clone(IChmlnMessage msg)
        {
            // The cast means a message that is not a Messages.Error throws InvalidCastException.
            return new FdcError((Messages.Error)msg);
        }

        public bool IsMyResponse(string rawResponseString)
        {
            return ((!rawResponseString.Contains(",W%") && rawResponseString.Contains("ERROR ")) ||
                rawResponseString.Equals("<2<ESTOP TRUE \r\n"));
        }

        public string PackRawOutput2Cmm()
        {
            // Errors are only received, so packing a command throws NotSupportedException.
            throw (new NotSupportedException());
        }

        public bool UnpackRawCmmResponse()
        {
            bool retVal = true;

            int errorCode = 0;
            // Starts from the unknown error so every path that matches no case still leaves a
            // defined value.
            ErrorData = Messages.Error.ERROR_UNKNOWN;

            if (RawCmmResponseString.Equals("<2<ESTOP TRUE \r\n"))
            {
                ErrorData = Messages.Error.ERROR_ESTOP;
            }
            else
            {
                int locOfErrorCode = RawCmmResponseString.IndexOf("0x");
                // Without "0x" the whole line becomes the short description.
                if (locOfErrorCode == -1)
                {
                    ErrorData = Messages.Error.ERROR_UNKNOWN;
                    ErrorData.ShortDescription = RawCmmResponseString;
                }
                else
                {
                    // Takes "0x" plus eight hex digits, which Convert.ToInt32 with base 16
                    // accepts; fewer than ten characters from "0x" to the end, or non-hex text,
                    // throws. Example: "ERROR 0x14000017 text" parses to 0x14000017, which the
                    // switch maps to ERROR_NEED_DCC_MODE.
                    errorCode = Convert.ToInt32(RawCmmResponseString.Substring(locOfErrorCode, 10), 16);
                    // Codes not listed keep ERROR_UNKNOWN.
                    switch (errorCode)
                    {
                        case 0x14000022:
                            ErrorData = Messages.Error.ERROR_SECURITY;
                            break;
                        case 0x14000017:
                            ErrorData = Messages.Error.ERROR_NEED_DCC_MODE;
                            break;
                        case 0x14000031:
                            ErrorData = Messages.Error.ERROR_MISSED_PART;
                            break;
                        case 0x14000032:
                            ErrorData = Messages.Error.ERROR_COLLISION;
                            break;
                        case 0x1400002C:
                            ErrorData = Messages.Error.ERROR_NOT_HOMED;
                            break;
                        case 0x14000040:
                            ErrorData = Messages.Error.ERROR_ESTOP;
                            break;
                        case 0x1400104D:
                        case 0x1400204D:
                        case 0x1400304D:
                            ErrorData = Messages.Error.ERROR_AXIS_LIMITS;
                            break;
                        case 0x14000082:
                            ErrorData = Messages.Error.ERROR_PROBE_NOT_ARMED;
                            break;
                        case 0x12000019:
                            ErrorData = Messages.Error.ERROR_INVALID_COMMAND;
                            break;
                    }
                    // Skips the ten code characters and one separator, so the rest of the line
                    // becomes the short description; this throws if the line ends right after the
                    // code.
                    ErrorData.ShortDescription = RawCmmResponseString.Substring(locOfErrorCode + 11);
                }
            }
            ErrorData.LongDescription = RawCmmResponseString;    //send the original response back to the App
            return retVal;
        }
        #endregion
    }
}
