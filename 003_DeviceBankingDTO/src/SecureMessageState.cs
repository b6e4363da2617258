using System.Collections.Generic;

namespace DeviceBanking.DTO
{
	/// <summary>
	/// All the state behind the secure message screens.
	/// </summary>
	public class SecureMessageState
	{
		// setting the page up

		public bool Success { get; set; }

		public string Message { get; set; }

		// list of folders tied to message

		public string FolderMessage { get; set; }

		public List<KeyValuePair<string, string>> Folders { get; set; }

		// message in a selected folder

		public string SelectedFolder { get; set; }

		public List<SecureMessage> FolderMessages { get; set; }

		// deleting messages where you can check what to delete

		public List<long> CheckedMessages { get; set; }

		public bool ShowDeleteButton { get; set; }

		// view selected message on another page

		public object SelectedMessage { get; set; }

		// view thread messages on another page

		public List<SecureMessage> ThreadMessages { get; set; }

		// compose & reply messages

		public bool ShowEditor { get; set; }

		public List<KeyValuePair<long, string>> Contacts { get; set; }

		public List<string> UserSubjects { get; set; }

		public long EditorContact { get; set; }

		public string EditorSubject { get; set; }

		public List<string> EditorFiles { get; set; }

        /// <summary>
        /// Decimal MB, so 2.5 means two and a half MB.
        /// </summary>
        public decimal FileSizeLimitInMB { get; set; }

		public string EditorText { get; set; }
    }

}
