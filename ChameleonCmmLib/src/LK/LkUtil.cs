/*
 * Encodes and decodes the LK wire format: numbers are eight-digit hex, positions are scaled by
 * ScaleResolution, and messages are framed as S, then the payload, then a four-hex checksum, then
 * Q. The Pack methods build payloads and pass them through AddChecksum, while ParseLkStr hands raw
 * text to LkParsedMessage. The static constructor fills the parameter table once, before the class
 * is first used.
 */
using ChameleonCmmLib.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ChameleonCmmLib.LK
{
    static class LkUtil
    {
        /// <summary>
        /// This field is public and mutable, and every scaled conversion reads it at call time, so
        /// changing it changes both encoding and decoding.
        /// </summary>
        public static double ScaleResolution = 10000.0;
        internal static List<LkParameter> LkParameterList;
        static LkUtil()
        {

            Trace.TraceInformation("Should be here only once");
            LkParameterList = new List<LkParameter>
                {new LkParameter("0000",ICmmProperties.RETRACTDIST),
            new LkParameter("0000",ICmmProperties.JOGRETRACTDIST),
            new LkParameter("0001",ICmmProperties.PREHITDIST),
            new LkParameter("0002",ICmmProperties.CHECKDIST),
            new LkParameter("1000",ICmmProperties.TOUCHSPEED),
            new LkParameter("1001",ICmmProperties.MOVESPEED),
            new LkParameter("2000",ICmmProperties.ACCELERATION),
            new LkParameter("7F00",ICmmProperties.AUTOSCALES), 
            new LkParameter("9007",ICmmProperties.PROBEACTIVE), 
            new LkParameter("9999",ICmmProperties.PROBEOFFSETS),
            new LkParameter("9998",ICmmProperties.PROBETYPE),
                new LkParameter("",ICmmProperties.UNKNOWN)};
        }
        public static int HexStr2Int(string str) { return Convert.ToInt32(str, 16); }
        public static double HexStr2Double(string str) { return HexStr2Int(str); }
        /// <summary>
        /// Keeps the low four hex digits of the eight, so 300 becomes 0000012C and then 012C; the
        /// int cast truncates any fraction toward zero.
        /// </summary>
        public static string Double2ShortStr(double dVal) { return (Double2Str(dVal)).Substring(4, 4); }
        public static string Double2Str(double dVal)
        { return string.Format("{0:X8}", (int)dVal); }
        /// <summary>
        /// Eight-digit values of 80000000 or more come back negative as two's complement, so
        /// DoubleScale2Str output round-trips: -1.0 becomes FFFFD8F0, which reads back as -10000
        /// and then -1.0.
        /// </summary>
        public static double HexStr2DoubleScale(string str) { return HexStr2Int(str) / ScaleResolution; }
        public static string DoubleScale2Str(double dVal)
        {//0.0001 is the scale (/10000) on the C4
            return string.Format("{0:X8}", (int)(dVal * ScaleResolution));
        }

        public static string AddChecksum(string str)
        {
            //subtract each four-digit hex quad from 0xFFFF
            //and add the result to the running total starting from 0
            //then subtract 2 from the running result
            //and use hex as the base

            string checksumStr = str.ToUpper();
            Int64 cktot = 0;
            if (checksumStr.Equals(""))
                return checksumStr;
            // The payload length must be a multiple of four; otherwise Substring throws on the
            // last partial quad.
            for (int i = 0; i < checksumStr.Length; i += 4)
            {
                Int64 a = LkUtil.HexStr2Int(checksumStr.Substring(i, 1));
                Int64 b = LkUtil.HexStr2Int(str.Substring(i + 1, 1));
                Int64 c = LkUtil.HexStr2Int(str.Substring(i + 2, 1));
                Int64 d = LkUtil.HexStr2Int(str.Substring(i + 3, 1));

                Int64 quad = a * 0x1000 + b * 0x0100 + c * 0x0010 + d;
                cktot = cktot + (0xFFFF - quad);
            }
            // For example, payload 00018001 gives (FFFF-0001)+(FFFF-8001) = 17FFC; minus 2 that is
            // 17FFA, which masks to 7FFA, so the result is 000180017FFA.
            int cksum = (int)(cktot - 2) & 0xFFFF;//Checked it against some CMM captures
                                                  //that closing quad is a checksum of the 
                                                  //second through the second to last quads

            checksumStr = string.Format("{0:X4}", cksum).ToUpper();
            return str + checksumStr;
        }
        public static string PackLkStr(LkParsedMessage msg)
        {
            string wrkStr = msg.MsgCounter + msg.MsgBody;
            // Only the counter and body are framed; the parsed type id and config id are not
            // included.
            return "S" + AddChecksum(wrkStr) + "Q";
        }
        public static string PackLkStr(string Counter, string Success,string Body)
        {
            string wrkStr = Counter + Success + Body;
            return "S" + AddChecksum(wrkStr) + "Q";
        }
        public static string PackLkAck(string counterStr)
        {
            // An ack is the counter plus 8001, so counter 0001 packs to S000180017FFAQ.
            string wrkStr = counterStr + "8001";
            return "S" + AddChecksum(wrkStr) + "Q";
        }
        public static LkParsedMessage ParseLkStr(string str)
        {
            return new LkParsedMessage(str);
        }
    }
}
