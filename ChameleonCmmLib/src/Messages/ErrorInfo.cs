using ChameleonCmmLib.Interfaces;

namespace ChameleonCmmLib.Messages
{
    /// <summary>
    /// What went wrong: the code, its level and its descriptions.
    /// </summary>
    public class ErrorInfo
    {
        public ErrorInfo(IErrorCode Code, IErrorLevel Level)
        {
            ErrorCode = Code;
            ErrorLevel = Level;
        }
        public IErrorCode ErrorCode { get; set; }
        public IErrorLevel ErrorLevel { get; set; }
        public string ShortDescription { get; set; } = "";
        public string LongDescription { get; set; } = "";
    }
}
