/*
 * Holds ten four-character ASCII control codes, the same width that Telegrams decodes into its
 * Control field from bytes 4 to 7 of a received buffer.
 */
namespace Commons.HEIDENHAIN
{
    public class ReceiveControl
    {
        public const string T_OK = "T_OK";

        public const string T_ER = "T_ER";

        public const string T_FD = "T_FD";

        public const string T_BD = "T_BD";

        public const string S_DR = "S_DR";

        public const string S_FL = "S_FL";

        public const string S_RI = "S_RI";

        public const string C_FD = "C_FD";

        public const string M_EV = "M_EV";

        public const string X_OK = "X_OK";
    }
}
