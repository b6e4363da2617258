/*
 * Request payloads for user projects and their steps. A project is addressed by ProjectID and each
 * step by UserProjectStepID. The step requests add what that step needs: a code, an email address
 * with a mobile provider, a list of account ids, or survey answers. Every request passes the
 * session id to InSessionRequest and stores the rest in public fields.
 */
using DeviceBanking.DTO;
using System.Collections.Generic;

namespace DataAccess
{
    public class ProjectRequest : InSessionRequest
    {
        public long ProjectID;

        public ProjectRequest (string sessionId, long projectId) : base (sessionId)
        {
            ProjectID = projectId;
        }
    }

    public class ProjectStepRequest : InSessionRequest
    {
        public long UserProjectStepID;

        public ProjectStepRequest (string sessionId, long userProjectStepId) : base (sessionId)
        {
            UserProjectStepID = userProjectStepId;
        }
    }

    public class ProjectStepCodeRequest : InSessionRequest
    {
        public long UserProjectStepID;
        public string Code;

        public ProjectStepCodeRequest (string sessionId, long userProjectStepId, string code) : base (sessionId)
        {
            UserProjectStepID = userProjectStepId;
            Code = code;
        }
    }

    /// <summary>
    /// Carries the new address, the old address, a mobile provider id and a code together in one
    /// request.
    /// </summary>
    public class ProjectStepSendEmailCodeRequest : InSessionRequest
    {
        public long UserProjectStepID;
        public string EmailAddress;
        public long MobileProviderID;
        public string Code;
        public string OldEmailAddress;

        public ProjectStepSendEmailCodeRequest (string sessionId, long userProjectStepId, string emailAddress,
            long mobileProviderID, string code, string oldEmaildAddress) :
            base (sessionId)
        {
            UserProjectStepID = userProjectStepId;
            EmailAddress = emailAddress;
            MobileProviderID = mobileProviderID;
            Code = code;
            OldEmailAddress = oldEmaildAddress;
        }
    }

    public class ProjectStepSelectAccountsRequest : InSessionRequest
    {
        public long UserProjectStepID;
        /// <summary>
        /// Account ids are ints here, while the step id is a long.
        /// </summary>
        public List<int> AccountIDs;

        public ProjectStepSelectAccountsRequest (string sessionId, long userProjectStepId,
            List<int> accountIDs) : base (sessionId)
        {
            UserProjectStepID = userProjectStepId;
            AccountIDs = accountIDs;
        }
    }

    public class ProjectStepSubmitSurveyAnswersRequest : InSessionRequest
    {
        public long UserProjectStepID;
        /// <summary>
        /// Answers are plain strings in list order, with no key attached to each one.
        /// </summary>
        public List<string> Answers;

        public ProjectStepSubmitSurveyAnswersRequest (string sessionId, long userProjectStepId,
            List<string> answers) : base (sessionId)
        {
            UserProjectStepID = userProjectStepId;
            Answers = answers;
        }
    }
}
