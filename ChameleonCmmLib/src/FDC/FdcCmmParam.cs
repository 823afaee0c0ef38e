/*
 * Translates a CMM parameter read or write into controller command text and interprets the
 * controller's replies. PackRawOutput2Cmm builds the command from Operation, Property and the
 * value fields inherited from CmmParam, and stores it in RawCmmCmdString. IsMyResponse decides
 * whether a raw reply belongs to this parameter. UnpackRawCmmResponse then reads
 * RawCmmResponseString, which it does not fill itself. A SET is acknowledged by a bare "%" line,
 * while a query is matched by its keyword, so HOMED's "SHOW AUTZER" query pairs with replies
 * containing "AUTZER".
 */
using System.Globalization;
using ChameleonCmmLib.Interfaces;
using ChameleonCmmLib.Messages;
using ChameleonCmmLib.Utility;

namespace ChameleonCmmLib.FDC
{
    /// <summary>
    /// Adds controller-specific command and reply handling to CmmParam.
    /// </summary>
    public class FdcCmmParam : CmmParam, IChmlnClientMessage
    {
        /// <summary>
        /// Each constructor only forwards to the matching CmmParam constructor; the copy
        /// constructor at the end backs both Clone overloads.
        /// </summary>
        public FdcCmmParam(ICmmProperties Prop) : base(Prop) { }
        public FdcCmmParam(ICmmProperties Prop, ICmmOperation Op) : base(Prop, Op) { }
        public FdcCmmParam(ICmmProperties Prop, int IValue) : base(Prop, IValue) { }
        public FdcCmmParam(ICmmProperties Prop, double DValue) : base(Prop, DValue) { }
        public FdcCmmParam(ICmmProperties Prop, Point PValue) : base(Prop, PValue) { }
        public FdcCmmParam(CmmParam msg) : base(msg) { }

        public IChmlnClientMessage Clone()
        {
            return new FdcCmmParam(this);
        }
        /// <summary>
        /// The cast throws InvalidCastException when msg is not a CmmParam.
        /// </summary>
        public IChmlnClientMessage Clone(IChmlnMessage msg)
        {
            return new FdcCmmParam((CmmParam)msg);
        }

        /// <summary>
        /// A null rawResponseString throws on the Equals or Contains call rather than returning
        /// false.
        /// </summary>
        public bool IsMyResponse(string rawResponseString)
        {
            bool ret = false;

            if (Operation == ICmmOperation.SET)
            {
                // The match is exact, so a "%" without the CR LF, or with any other text, is not
                // accepted.
                if (rawResponseString.Equals("%\r\n"))
                    ret = true;
            }
            else
            {
                // Among queries only HOMED is recognized; every other property leaves ret false.
                switch (Property)
                {
                    case ICmmProperties.HOMED:
                        ret = rawResponseString.Contains("AUTZER");
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns true on every path, since ret starts true and is never cleared.
        /// </summary>
        public bool UnpackRawCmmResponse()
        {
            bool ret = true;

            if (Operation == ICmmOperation.GET)
            {
                switch (Property)
                {
                    case ICmmProperties.HOMED:
                        // Ordinal, case-sensitive substring test: a reply holding "TRUE" marks
                        // both the shared Machine state and this parameter as homed, and anything
                        // else, including "true", marks them not homed.
                        Machine.IsHomed = ValueBool = RawCmmResponseString.Contains("TRUE");
                        break;

                    case ICmmProperties.MOVESPEED:
                        ret = true;
                        break;

                    case ICmmProperties.TOUCHSPEED:
                        ret = true;
                        break;

                    case ICmmProperties.HOMESPEED:
                        ret = true;
                        break;

                    case ICmmProperties.ACCELERATION:
                        ret = true;
                        break;

                    case ICmmProperties.PREHITDIST:
                        ret = true;
                        break;

                    case ICmmProperties.RETRACTDIST:
                        ret = true;
                        break;

                    case ICmmProperties.CHECKDIST:
                        ret = true;
                        break;

                    case ICmmProperties.PROBEOFFSETS:
                        ret = true;
                        break;

                    case ICmmProperties.PROBETYPE:
                        ret = true;
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds the controller command text for this parameter (a setting command for SET, a query otherwise)
        /// and stores it in RawCmmCmdString.
        /// </summary>
        public string PackRawOutput2Cmm()
        {
            // Stays empty for properties whose case sets nothing, so the returned command can be
            // an empty string.
            string prbString = "";

            if (Operation == ICmmOperation.SET)
            {
                switch (Property)
                {
                    case ICmmProperties.HOMESPEED:
                        break;

                    case ICmmProperties.MOVESPEED:
                        break;

                    case ICmmProperties.TOUCHSPEED:
                        // An exact zero is replaced by 1.0 and written back to ValueDouble, so the
                        // caller sees the substituted value; negative or tiny nonzero values pass
                        // through unchanged.
                        if (ValueDouble == 0.0) ValueDouble = 1.0;
                        // Invariant culture keeps the decimal separator a dot under any locale;
                        // 2.5 becomes "PRBLPA 2.50000\r\n".
                        prbString = string.Format(CultureInfo.InvariantCulture, "PRBLPA {0:0.00000}\r\n", ValueDouble);
                        break;

                    case ICmmProperties.ACCELERATION:
                        break;

                    case ICmmProperties.PREHITDIST:
                        if (ValueDouble == 0.0) ValueDouble = 1.0;
                        // The two leading commas leave the first two PRBLPA fields empty and place
                        // the value in the third, e.g. "PRBLPA ,, 1.00000\r\n" for a zero input.
                        prbString = string.Format(CultureInfo.InvariantCulture, "PRBLPA ,, {0:0.00000}\r\n", ValueDouble);
                        break;

                    case ICmmProperties.RETRACTDIST:
                        if (ValueDouble == 0.0) ValueDouble = 1.0;
                        // The field after the pre-hit distance.
                        prbString = string.Format(CultureInfo.InvariantCulture, "PRBLPA ,,, {0:0.00000}\r\n", ValueDouble);
                        break;

                    case ICmmProperties.CHECKDIST:
                        if (ValueDouble == 0.0) ValueDouble = 1.0;
                        prbString = string.Format(CultureInfo.InvariantCulture, "PRBGPA {0:0.00000}\r\n", ValueDouble);
                        break;

                    case ICmmProperties.JOGRETRACTDIST:
                        if (ValueDouble == 0.0) ValueDouble = 1.0;
                        prbString = string.Format(CultureInfo.InvariantCulture, "SET_VAR JOGAUTORETRACTDIST, {0:0.00000}\r\n", ValueDouble);
                        break;

                    case ICmmProperties.PROBEOFFSETS:
                        // Fourteen fields: X, Y and Z of ValuePoint, ten zeros and a final -1;
                        // point (1,2,3) gives "PRBPIN 1.00000,2.00000,3.00000," followed by ten
                        // "0.00000" fields and "-1.00000".
                        prbString = string.Format(CultureInfo.InvariantCulture, "PRBPIN {0:0.00000},{1:0.00000},{2:0.00000}," +
                                                    "{3:0.00000},{4:0.00000},{5:0.00000},{6:0.00000}," +
                                                    "{7:0.00000},{8:0.00000},{9:0.00000},{10:0.00000}," +
                                                    "{11:0.00000},{12:0.00000},{13:0.00000}\r\n",
                            ValuePoint.PosX, ValuePoint.PosY, ValuePoint.PosZ, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, -1);
                        break;

                    case ICmmProperties.PROBETYPE:
                        // Always sends TP2; the parameter's values are not consulted.
                        prbString = string.Format("PRBTYP TP2\r\n");
                        break;

                    case ICmmProperties.PROBEACTIVE:
                        if (ValueInt == 0)
                        {
                            prbString = string.Format("PRBTYP TP2\r\n");
                        }
                        else
                        {
                            prbString = string.Format("PRBTYP NUL\r\n");
                        }
                        break;

                    case ICmmProperties.AUTOSCALES:
                        // Marks the message as not needing transmission and leaves the command
                        // empty.
                        Clnt_NeedsSendToCmm = false;
                        break;

                    // Unlisted SET properties send a bare "%".
                    default: prbString = "%"; break;
                }
                // Assigns and returns in one step, so RawCmmCmdString always matches the returned
                // text.
                return RawCmmCmdString = prbString;
            }
            // Any Operation other than SET, not only GET, takes this query path.
            string getCmd = "SHOW ";

            switch (Property)
            {
                // Pairs with IsMyResponse, which recognizes HOMED replies by "AUTZER".
                case ICmmProperties.HOMED: prbString = getCmd + "AUTZER\r\n"; break;
                case ICmmProperties.MOVESPEED: prbString = getCmd; break;
                case ICmmProperties.TOUCHSPEED: prbString = getCmd; break;
                case ICmmProperties.HOMESPEED: prbString = getCmd; break;
                case ICmmProperties.ACCELERATION: prbString = getCmd; break;
                case ICmmProperties.PREHITDIST: prbString = getCmd; break;
                case ICmmProperties.RETRACTDIST: prbString = getCmd; break;
                case ICmmProperties.CHECKDIST: prbString = getCmd; break;
                case ICmmProperties.JOGRETRACTDIST: prbString = getCmd + "JOGAUTORETRACTDIST\r\n"; break;
                case ICmmProperties.PROBEOFFSETS: prbString = getCmd + "PRBPIN\r\n"; break;
                case ICmmProperties.PROBETYPE: prbString = getCmd + "PRBTYP\r\n"; break;
            }

            // Properties absent from this switch, such as PROBEACTIVE or AUTOSCALES, produce an
            // empty query.
            return RawCmmCmdString = prbString;
        }

    }
}
