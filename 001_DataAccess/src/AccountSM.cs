/*
 * Request payloads for secure messaging: listing a folder between optional dates, viewing a
 * message, sending, attaching files and fetching attachment content. A contact form request is
 * also included. All but SendMessageRequest pass a session id to InSessionRequest. The send and
 * attach requests carry a SecureMessageState object rather than loose fields.
 */
using System;
using DeviceBanking.DTO;

namespace DataAccess
{
	public class SecureMessageRequest : InSessionRequest
	{
		public string Subject;
		public string Message;
		public string Attachment;

		public SecureMessageRequest(string sessionId, string subject, string message, string attachment) :
            base (sessionId) {
			Subject = subject;
			Message = message;
			Attachment = attachment;
		}
	}
	
	/// <summary>
	/// Not derived from InSessionRequest, so it carries no session id, only the sender's contact
	/// details and comments.
	/// </summary>
	public class SendMessageRequest
	{
		public string FirstName;
		public string LastName;
		public string Phone;
		public string Email;
		public string Comments;
		
		public SendMessageRequest(string firstName, string lastName, string phone, string email, string comments)
		{
			this.FirstName = firstName;
			this.LastName = lastName;
			this.Phone = phone;
			this.Email = email;
			this.Comments = comments;
		}
	}

	// Change Folder
	public class SecureMessageChangeFolderRequest : InSessionRequest
	{
		/// <summary>
		/// Both date bounds are nullable, so either can be sent as null.
		/// </summary>
		public DateTime? MinDate;
		public DateTime? MaxDate;
		public string FolderName;

		public SecureMessageChangeFolderRequest(string sessionId, DateTime? minDate, DateTime? maxDate, string folderName) : base (sessionId)
		{
			MinDate = minDate;
			MaxDate = maxDate;
			FolderName = folderName;
		}
	}

	// View Message Request
	public class SecureMessageViewMessageRequest : InSessionRequest
	{
		public long MessageID;

		public SecureMessageViewMessageRequest(string sessionId, long messageId) : base (sessionId)
		{
			MessageID = messageId;
		}
	}

	// Send Message Request
	public class SecureMessageSendMessageRequest : InSessionRequest
	{
		/// <summary>
		/// The whole message state is sent as one object rather than separate subject and body
		/// fields.
		/// </summary>
		public SecureMessageState State;

		public SecureMessageSendMessageRequest (string sessionId, SecureMessageState state) : base (sessionId)
		{
			State = state;
		}
	}

	// Attach File Request
	public class SecureMessageAttachFileRequest : InSessionRequest
	{
		/// <summary>
		/// Carries the same kind of state object as the send request, plus the file's name and
		/// contents.
		/// </summary>
		public SecureMessageState State;
		public string FileName;
		/// <summary>
		/// Contents is a string, so file data has to be put into text form before it is stored
		/// here.
		/// </summary>
		public string Contents;

		public SecureMessageAttachFileRequest(string sessionId, SecureMessageState state, string filename, string contents) : base (sessionId)
		{
			State = state;
			FileName = filename;
			Contents = contents;
		}
	}

	// Get attachment content Request
	public class SecureMessageGetAttachmentContentRequest : InSessionRequest
	{
		/// <summary>
		/// Identifies one attachment by its numeric id, with no message id alongside it.
		/// </summary>
		public long AttachmentID;

        public SecureMessageGetAttachmentContentRequest(string sessionId, long attachmentID) : base(sessionId)
		{
            AttachmentID = attachmentID;
		}
	}
}
