/*
 * Maps FOCAS return codes and short upload error codes to message text, using two static
 * dictionaries that the static constructor fills once. The constructor fills ErrorMessages from
 * g.ce accessors and then calls FillUpLoadErrorDetails, so both maps are ready before any member
 * is first used. GetErrorMessage and GetUpLoadErrorDetails look up a code. For a code with no
 * entry, they build a fallback string that puts the numeric code between two g.ce pieces. Both
 * dictionaries are public and mutable, so entries added elsewhere change what the lookups return.
 */
using focas_ret = Focas1.focas_ret;
using System.Collections.Generic;

namespace Commons.Focas
{

    public static class FocasErrorMessages
    {
        /// <summary>
        /// Keyed by focas_ret and read by GetErrorMessage.
        /// </summary>
        public static readonly Dictionary<focas_ret, string> ErrorMessages;

        /// <summary>
        /// Keyed by the short detail code and read by GetUpLoadErrorDetails.
        /// </summary>
        public static readonly Dictionary<short, string> UpLoadErrorDetails;

        static FocasErrorMessages()
        {
            // TryAdd returns false instead of throwing when a key is already present, so when a
            // code is added more than once the first message stays.
            ErrorMessages = new Dictionary<focas_ret, string>();
            // Must exist before FillUpLoadErrorDetails runs at the end of this constructor, or its
            // TryAdd calls would throw NullReferenceException.
            UpLoadErrorDetails = new Dictionary<short, string>();

            // 초기화 로직
            ErrorMessages.TryAdd(focas_ret.EW_PROTOCOL, g.ce.ael());
            ErrorMessages.TryAdd(focas_ret.EW_SOCKET, g.ce.aem());
            ErrorMessages.TryAdd(focas_ret.EW_NODLL, g.ce.aen());
            ErrorMessages.TryAdd(focas_ret.EW_BUS, g.ce.aeo());
            ErrorMessages.TryAdd(focas_ret.EW_SYSTEM2, g.ce.aep());
            ErrorMessages.TryAdd(focas_ret.EW_HSSB, g.ce.aeq());
            ErrorMessages.TryAdd(focas_ret.EW_HANDLE, g.ce.aer());
            ErrorMessages.TryAdd(focas_ret.EW_VERSION, g.ce.aes());
            ErrorMessages.TryAdd(focas_ret.EW_UNEXP, g.ce.aet());
            ErrorMessages.TryAdd(focas_ret.EW_SYSTEM, g.ce.aep());
            ErrorMessages.TryAdd(focas_ret.EW_PARITY, g.ce.aeu());
            ErrorMessages.TryAdd(focas_ret.EW_MMCSYS, g.ce.aev());
            ErrorMessages.TryAdd(focas_ret.EW_RESET, g.ce.aew());
            ErrorMessages.TryAdd(focas_ret.EW_BUSY, g.ce.aex());
            ErrorMessages.TryAdd(focas_ret.EW_OK, g.ce.aey());
            ErrorMessages.TryAdd(focas_ret.EW_FUNC, g.ce.aez());
            ErrorMessages.TryAdd(focas_ret.EW_FUNC, g.ce.afa());
            ErrorMessages.TryAdd(focas_ret.EW_LENGTH, g.ce.afb());
            ErrorMessages.TryAdd(focas_ret.EW_NUMBER, g.ce.afc());
            ErrorMessages.TryAdd(focas_ret.EW_NUMBER, g.ce.afd());
            ErrorMessages.TryAdd(focas_ret.EW_ATTRIB, g.ce.afe());
            ErrorMessages.TryAdd(focas_ret.EW_ATTRIB, g.ce.aff());
            ErrorMessages.TryAdd(focas_ret.EW_DATA, g.ce.afg());
            ErrorMessages.TryAdd(focas_ret.EW_NOOPT, g.ce.afh());
            ErrorMessages.TryAdd(focas_ret.EW_PROT, g.ce.afi());
            ErrorMessages.TryAdd(focas_ret.EW_OVRFLOW, g.ce.afj());
            ErrorMessages.TryAdd(focas_ret.EW_PARAM, g.ce.afk());
            ErrorMessages.TryAdd(focas_ret.EW_BUFFER, g.ce.afl());
            ErrorMessages.TryAdd(focas_ret.EW_PATH, g.ce.afm());
            ErrorMessages.TryAdd(focas_ret.EW_MODE, g.ce.afn());
            ErrorMessages.TryAdd(focas_ret.EW_REJECT, g.ce.afo());
            ErrorMessages.TryAdd(focas_ret.EW_DTSRVR, g.ce.afp());
            ErrorMessages.TryAdd(focas_ret.EW_ALARM, g.ce.afq());
            ErrorMessages.TryAdd(focas_ret.EW_STOP, g.ce.afr());
            ErrorMessages.TryAdd(focas_ret.EW_PASSWD, g.ce.afs());
            ErrorMessages.TryAdd(focas_ret.EW_BUSY, g.ce.aft());
            ErrorMessages.TryAdd(focas_ret.DNC_CANCEL, g.ce.afu());
            ErrorMessages.TryAdd(focas_ret.DNC_OPENERR, g.ce.afv());
            ErrorMessages.TryAdd(focas_ret.DNC_NOFILE, g.ce.afw());
            ErrorMessages.TryAdd(focas_ret.DNC_READERR, g.ce.afx());

            FillUpLoadErrorDetails();

        }

        /// <summary>
        /// Adds keys 1 through 5 only; any other short falls through to the fallback text in
        /// GetUpLoadErrorDetails.
        /// </summary>
        private static void FillUpLoadErrorDetails()
        {
            UpLoadErrorDetails.TryAdd(1, g.ce.afy());
            UpLoadErrorDetails.TryAdd(2, g.ce.afz());
            UpLoadErrorDetails.TryAdd(3, g.ce.aga());
            UpLoadErrorDetails.TryAdd(4, g.ce.agb());
            UpLoadErrorDetails.TryAdd(5, g.ce.agc());

        }

        public static string GetErrorMessage(focas_ret errorCode)
        {
            // A code with no entry gives the agd text, then the code cast to int, then the age
            // text, so unknown codes never throw.
            return ErrorMessages.TryGetValue(errorCode, out var message) ? message : $"{g.ce.agd()}{(int)errorCode}{g.ce.age()}";
        }

        public static string GetUpLoadErrorDetails(short errorCode)
        {
            // Uses the same fallback format as GetErrorMessage: a detail code of 9 gives the agd
            // text, 9, then the age text.
            return UpLoadErrorDetails.TryGetValue(errorCode, out var message) ? message : $"{g.ce.agd()}{(int)errorCode}{g.ce.age()}";

        }
    }
}
