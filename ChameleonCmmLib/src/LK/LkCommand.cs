/*
 * Holds the LK protocol vocabulary: four-character command codes paired with generic message
 * types, parameter codes paired with properties, and a parser that splits one framed LK string
 * into its fields. Server messages such as LkSetMode parse incoming text with LkParsedMessage and
 * compare its MsgTypeID against the CmdString values in LkCommands to decide whether a message is
 * theirs. Several codes share one message type, so the type alone does not identify a command.
 */
using System;
using ChameleonCmmLib.Interfaces;

namespace ChameleonCmmLib.LK
{
    class LkCommand
    {
        internal LkCommand(string cmdString, ICmmMessageType id)
        {
            CmdString = cmdString;
            ID = id;
        }
        internal string CmdString { get; set; }
        internal ICmmMessageType ID { get; set; }

    }
    /// <summary>
    /// Maps a parameter code to a property; LkUtil keeps the table of these pairs.
    /// </summary>
    class LkParameter
    {
        internal string Code;
        internal ICmmProperties Type;
        internal LkParameter(string ParamCode, ICmmProperties Property)
        {
            this.Code = ParamCode;
            this.Type = Property;
        }
    }
    static class LkCommands
    {
        #region Command Constants

        /// <summary>
        /// These are static shared instances with internal setters, so changing a CmdString here
        /// changes what every matcher compares against.
        /// </summary>
        internal static LkCommand InitCmmCmd = new LkCommand("8000", ICmmMessageType.INIT);
        //GET_READY
        internal static LkCommand GetReadyCmmCmd = new LkCommand("2003", ICmmMessageType.INIT);
        internal static LkCommand GetFirmwareVersionCmd = new LkCommand("2015", ICmmMessageType.INIT);
        internal static LkCommand CancelCmd = new LkCommand("0000", ICmmMessageType.RESET);
        internal static LkCommand ResetCmd = new LkCommand("2014", ICmmMessageType.RESET);
        internal static LkCommand HomeCmd = new LkCommand("4028", ICmmMessageType.HOME);
        internal static LkCommand MoveXYZCmd = new LkCommand("5400", ICmmMessageType.MOVEXYZ);
        internal static LkCommand MoveXYZCmdSpc = new LkCommand("5401", ICmmMessageType.MOVEXYZ);
        internal static LkCommand MeasureCmd = new LkCommand("1002", ICmmMessageType.MEASURE);
        internal static LkCommand ClearErrorCmd = new LkCommand("8001", ICmmMessageType.CLEARERROR);
        internal static LkCommand ClearManualHitCmd = new LkCommand("FFFF", ICmmMessageType.CANCEL);

        internal static LkCommand DccModeCmd = new LkCommand("6001", ICmmMessageType.SETDCCMODE);
        internal static LkCommand ManualHitCmd = new LkCommand("2005", ICmmMessageType.GETMANUALHIT);//Get Readout (back in manual mode 6000)
        internal static LkCommand ManualModeCmd = new LkCommand("6000", ICmmMessageType.SETMANUALMODE);
        internal static LkCommand ReadPh9Cmd = new LkCommand("2007", ICmmMessageType.READROTATIONAB);
        internal static LkCommand ReadPositionCmd = new LkCommand("2004", ICmmMessageType.GETREADOUT);
        internal static LkCommand RotatePh9Cmd = new LkCommand("6006", ICmmMessageType.ROTATEAB);
        internal static LkCommand SetParamCmd = new LkCommand("6002", ICmmMessageType.SETPARAM);//yes,it's really 6 0 0 2
        internal static LkCommand SetDccSpeedCmd = new LkCommand("6016", ICmmMessageType.SETMOVEPARAMS);
        #endregion

    }

    /// <summary>
    /// The constructor reads a fixed layout: one lead character at 0, the counter at 1-4, the type
    /// at 5-8, an extra config id at 9-12 only for type 6002, then the body, a four-character
    /// checksum and one trailing character.
    /// </summary>
    class LkParsedMessage
    {
        string msgCounter = "";
        string msgTypeId = "";
        bool is6002Config = false;
        string configId = "";
        string msgBody = "";
        string checksum = "";

        private LkParsedMessage() { }
        public LkParsedMessage(string RawStr)
        {
            msgCounter = RawStr.Substring(1, 4);
            msgTypeId = RawStr.Substring(5, 4);
            if (msgTypeId.Equals("6002"))
            {
                is6002Config = true;
                configId = RawStr.Substring(9, 4);
            }
            // The body length is the total minus the fixed fields, 1+4+4+4+1 = 14, or 18 with the
            // config id; a 20-character non-6002 string gives a 6-character body at 9-14 and a
            // checksum at 15-18, and strings shorter than 14 make Substring throw.
            msgBody = RawStr.Substring(is6002Config ? 13 : 9, RawStr.Length - (is6002Config ? 18 : 14));
            checksum = RawStr.Substring(RawStr.Length - 5, 4);
        }
        public string MsgCounter { get { return msgCounter; } }
        public string MsgTypeID { get { return msgTypeId; } }
        public bool Is6002Config { get { return is6002Config; } }
        public string ConfigId { get { return configId; } }
        public string MsgBody { get { return msgBody; } }
        public string CheckSum { get { return checksum; } }
    }
}
