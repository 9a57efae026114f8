/*
 * Gives names to the integer codes found in a reply's errorCode.
 */
namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// Error codes the server answers in a reply's errorCode; None (0) is success.
    /// </summary>
    public static class ErrorCodes
    {
        public const int None = 0;
        /// <summary>
        /// CallBase sets this code itself when no reply could be parsed.
        /// </summary>
        public const int NoConnection = -1;
        public const int UnknownCommand = 1;
        public const int BadParameters = 2;
        public const int UserDoesNotExist = 100;
        public const int SocialNetworkLinkDoesNotExist = 101;
        public const int NotEnoughResources = 200;
        public const int CharacterDoesNotExist = 201;
        public const int PurchaseNotPaid = 202;
        public const int ChestDoesNotExist = 203;
        public const int ChestNotReady = 204;
        public const int BattleTokenInvalid = 300;
        /// <summary>
        /// This shares the value 0 with None, so both match the same successful replies.
        /// </summary>
        public const int BuildingsNone = 0;
    }
}
