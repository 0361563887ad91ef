/*
 * Mail contract: the To, Cc and Bcc adders return bool, the popup and direct send methods return
 * int, and GetLastError returns a string.
 */
namespace Protect.Architecture.Services
{
    public interface IMailApiService
    {
        bool AddRecipientTo(string email);
        bool AddRecipientCc(string email);
        bool AddRecipientBcc(string email);
        void AddAttachment(string strAttachmentFileName);
        int SendMailPopup(string strSubject, string strBody);
        int SendMailDirect(string strSubject, string strBody);
        string GetLastError();
    }
}
