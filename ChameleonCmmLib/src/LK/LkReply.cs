using System;
using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Utility;

namespace ChameleonCmmLib.LK
{
    /// <summary>
    /// The reply forms shared by the application messages.
    /// </summary>
    static class LkReply
    {
        /// <summary>
        /// The request's counter. A message from the controller before any application packet has
        /// no request, so it answers with counter 0000.
        /// </summary>
        internal static string Counter(string rawCmdString)
        {
            return (rawCmdString == null) ? "0000" : LkUtil.ParseLkStr(rawCmdString).MsgCounter;
        }

        /// <summary>
        /// Reply type 0001: the native position, null taken as the origin, converted to the
        /// application's frame as three scaled coordinates, then 16 zero characters.
        /// </summary>
        internal static string PackPosition(string rawCmdString, IPosition nativePosition)
        {
            IPosition pos = (nativePosition == null ? new Position() : nativePosition).NativeToRotated();
            return LkUtil.PackLkStr(Counter(rawCmdString), "0001",
                            String.Format("{0}{1}{2}{3}",
                                LkUtil.DoubleScale2Str(pos.PosX),
                                LkUtil.DoubleScale2Str(pos.PosY),
                                LkUtil.DoubleScale2Str(pos.PosZ),
                                "0000000000000000"));
        }

        /// <summary>
        /// True when the packet's command word is one of the given commands.
        /// </summary>
        internal static bool IsCommand(string rawCmdString, params LkCommand[] commands)
        {
            string msgTypeId = LkUtil.ParseLkStr(rawCmdString).MsgTypeID;
            foreach (LkCommand cmd in commands)
            {
                if (msgTypeId.Equals(cmd.CmdString)) return true;
            }
            return false;
        }

        /// <summary>
        /// Marks a message to be acknowledged, sent to the controller and answered.
        /// </summary>
        internal static void SetForwardFlags(IChmlnMessage msg)
        {
            msg.Svr_NeedsAckToApp = true;
            msg.Svr_NeedsCmmResponse = true;
            msg.Svr_NeedsCmmSend = true;
            msg.Svr_NeedsResponseToApp = true;
        }
    }
}
