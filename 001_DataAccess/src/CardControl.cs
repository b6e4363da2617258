/*
 * Request payloads for card controls: fetching a card by its SafeUniqueID, and updating the card,
 * its contact information, its alert settings and its travel memos. Each update request carries a
 * CardBlock together with the specific change. Every request passes the session id to
 * InSessionRequest.
 */
using DeviceBanking.DTO;

namespace DataAccess
{
    public class CardControlGetCardRequest : InSessionRequest
    {
        /// <summary>
        /// Only this request names the card by a string id; the others pass a whole CardBlock.
        /// </summary>
        public string SafeUniqueID;

        public CardControlGetCardRequest(string sessionId, string safeUniqueID) : base(sessionId)
        {
            SafeUniqueID = safeUniqueID;
        }
    }

    public class CardControlUpdateCardRequest : InSessionRequest
    {
        public CardBlock Block;

        public CardControlUpdateCardRequest(string sessionId, CardBlock block) : base(sessionId)
        {
            Block = block;
        }
    }

    public class UpdateContactInformationRequest : InSessionRequest
    {
        public CardBlock Block;
        /// <summary>
        /// Sent together with the block, so one request carries both the card and its new contact
        /// details.
        /// </summary>
        public CardControlContactInformation ContactInformation;

        public UpdateContactInformationRequest(string sessionId, CardBlock card,
            CardControlContactInformation info) : base(sessionId)
        {
            ContactInformation = info;
            Block = card;
        }
    }

    public class UpdateCardAlertSettingsRequest : InSessionRequest
    {
        public CardBlock Block;
        /// <summary>
        /// AlertID and AlertSettings travel with the block, naming one alert and its new settings.
        /// </summary>
        public string AlertID;
        public CardControlAlertSettings AlertSettings;

        public UpdateCardAlertSettingsRequest(string sessionId, CardBlock block, string alertID,
            CardControlAlertSettings alertSettings)
            : base(sessionId)
        {
            Block = block;
            AlertID = alertID;
            AlertSettings = alertSettings;
        }
    }

    public class CardControlCancelTravelMemoRequest : InSessionRequest
    {
        public CardBlock Block;
        /// <summary>
        /// Cancelling names the memo by MemoID, while the create request sends a full TravelMemo
        /// with no separate id.
        /// </summary>
        public string MemoID;

        public CardControlCancelTravelMemoRequest(string sessionId, CardBlock block, string memoID) : base(sessionId)
        {
            Block = block;
            MemoID = memoID;
        }
    }

    public class CardControlCreateTravelMemoRequest : InSessionRequest
    {
        public CardBlock Block;
        public TravelMemo Memo;

        public CardControlCreateTravelMemoRequest(string sessionId,
            CardBlock block, TravelMemo memo) : base(sessionId)
        {
            Block = block;
            Memo = memo;
        }
    }
}
