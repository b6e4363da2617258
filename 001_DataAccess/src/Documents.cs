/*
 * Request payloads for listing an account's statements and downloading a statement, a notice or a
 * document. Statements are addressed by account id plus statement id, notices by GfraCd and branch
 * number, and other documents by a single numeric id.
 */
using DeviceBanking.DTO;

namespace DataAccess
{
    public class GetStatementsRequest : InSessionRequest
    {
        public int AccountID;

        public GetStatementsRequest(string sessionId, int accountId) : base(sessionId)
        {
            AccountID = accountId;
        }
    }

    public class DownloadStatementRequest : InSessionRequest
    {
        public int AccountID;
        /// <summary>
        /// StatementID is a string while AccountID is an int; downloading one statement needs both.
        /// </summary>
        public string StatementID;

        public DownloadStatementRequest(string sessionId, int accountId, string statementId) : base(sessionId)
        {
            AccountID = accountId;
            StatementID = statementId;
        }
    }

    public class DownloadNoticeRequest : InSessionRequest
    {
        public string GfraCd;
        public int BranchNr;

        public DownloadNoticeRequest(string sessionId, string gfraCd, int branchNr) : base(sessionId)
        {
            GfraCd = gfraCd;
            BranchNr = branchNr;
        }
    }

    public class DownloadDocumentRequest : InSessionRequest
    {
        public int DocumentID;

        public DownloadDocumentRequest(string sessionId, int documentId) : base(sessionId)
        {
            DocumentID = documentId;
        }
    }
}
